/*
 * Pairs one order with the status choices offered for it, so a status drop-down can be shown
 * beside each order.
 */
using BookStore2.Models.EntityModel;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace BookStore2.Models.ViewModel
{
    public class OrderComplex
    {
        #region getterAndSetter
        public Order Order { get; set; }
        public IEnumerable<SelectListItem> SlOrderStatus { get; set; }
        #endregion
    }
}
