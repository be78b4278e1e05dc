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
            // Reads the cart straight from session on every access, so it needs a live request.
            get
            {
                SessionManagement _sess = new SessionManagement();
                if (_sess.ListOrder == null)
                {
                    // No cart yet counts as zero items.
                    return 0;
                }
                else
                {
                    double _OrderCount = 0;
                    double _DetailQuantity;

                    // Sums quantities, not lines: two lines of 3 and 1 give 4.
                    foreach (OrderDetail Pro in _sess.ListOrder)
                    {
                        // Throws if a cart line has no quantity.
                        _DetailQuantity = Pro.Quantity.Value;

                        _OrderCount += _DetailQuantity;
                    }
                    return _OrderCount;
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
