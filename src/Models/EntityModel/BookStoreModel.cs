/*
 * Entity Framework context over the connection string named BookStoreDBConnectionString, with one
 * DbSet per entity type. The constructor registers BookStoreInitializer every time a context is
 * built. The controllers each create a new context as a field, so every controller instance works
 * with its own context.
 */
using System.Data.Entity;
using System.Web;


namespace BookStore2.Models.EntityModel
{
    public class BookStoreModel: DbContext
    {
        public BookStoreModel():base("BookStoreDBConnectionString")
        {
            Database.SetInitializer<BookStoreModel>(new BookStoreInitializer());
        }

        public virtual DbSet<Book> Books { get; set; }
        public virtual DbSet<Author> Authors { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<Order> Orders { get; set; }
        public virtual DbSet<OrderDetail> OrderDetails { get; set; }
        public virtual DbSet<Roll> Rolls { get; set; }
        public virtual DbSet<StatusOrder> StatusOrders { get; set; }
        public virtual DbSet<User> Users { get; set; }

    }
}
