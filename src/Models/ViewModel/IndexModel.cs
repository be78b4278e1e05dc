/*
 * Gathers what the storefront pages show: books, categories, a selected book, search text, the
 * user name and the cart lines. The cart's item count is not stored but read from the session each
 * time it is asked for.
 */
using BookStore2.Models.EntityModel;
using System.Collections.Generic;

namespace BookStore2.Models.ViewModel
{
    public class IndexModel
    {
        #region get/set
        //declare quantity order
        public int quantity { get; set; }
        /// <summary>
        /// get quantity order
        /// </summary>
        public double OrderCount
        {
            // Sums Quantity over every line in the session cart, so lines of 2 and 3 copies give
            // 5; with no cart in the session it returns 0.
            get
            {
                // A fresh instance is enough here because SessionManagement reads straight from
                // HttpContext.Current.Session.
                SessionManagement session = new SessionManagement();
                if (session.ListOrder == null)
                {
                    return 0;
                }
                else
                {
                    double count = 0;

                    foreach (OrderDetail line in session.ListOrder)
                    {
                        count += line.Quantity.Value;
                    }
                    return count;
                }
            }
        }
        //declare UserLogin
        public string UserLogin { get; set; }
        //declare BookDetail
        public Book BookDetail { get; set; }
        //declare ListBooks
        public List<Book> ListBooks { get; set; }
        //declare ListCategories
        public List<Category> ListCategories { get; set; }
        //declare ListOrderDetail
        public List<OrderDetail> ListOrderDetail { get; set; }
        public string textsearch { get; set; }
        #endregion
    }
}
