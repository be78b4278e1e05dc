using System.Data.Entity;

namespace BookStore2.Models.EntityModel
{
    /// <summary>
    /// Recreates the database when the model changes and seeds the roles, order statuses and
    /// administrator that the controllers rely on by their ids.
    /// </summary>
    public class BookStoreInitializer : DropCreateDatabaseIfModelChanges<BookStoreModel>
    {
        protected override void Seed(BookStoreModel db)
        {
            // Saved one by one so that the ids follow this order: 1 customer, 2 member,
            // 3 administrator, 4 staff.
            foreach (string name in new[] { "Customer", "Member", "Administrator", "Staff" })
            {
                db.Rolls.Add(new Roll { RollName = name });
                db.SaveChanges();
            }
            // 1 is every new order's status; 4 stamps the ship date.
            foreach (string name in new[] { "New", "Confirmed", "Shipping", "Shipped" })
            {
                db.StatusOrders.Add(new StatusOrder { StatusOrderName = name });
                db.SaveChanges();
            }
            db.Users.Add(new User
            {
                FullName = "Administrator",
                Username = "admin",
                Password = "admin123",
                ConfirmPassword = "admin123",
                Email = "admin@bookstore.local",
                Phone = "0123456789",
                Address = "Bookstore",
                RollID = 3
            });
        }
    }
}
