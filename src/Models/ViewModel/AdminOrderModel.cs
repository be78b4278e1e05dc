/*
 * Wraps the list of orders, each with its status choices, for an admin page.
 */
using BookStore2.Models.EntityModel;
using System.Collections.Generic;
using System.Web;


namespace BookStore2.Models.ViewModel
{
    public class AdminOrderModel
    {
        #region getterAndSetter
        public List<OrderComplex> OrdComplex { get; set; }
        #endregion
    }
}
