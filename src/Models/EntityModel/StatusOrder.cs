/*
 * Names an order status; each Order links to at most one through its nullable StatusOrderID, and
 * Oders collects the orders carrying it.
 */
namespace BookStore2.Models.EntityModel
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public partial class StatusOrder
    {
        #region getterAndSetter
        [Key]
        public int StatusOrderID { get; set; }
        public string StatusOrderName { get; set; }
        public virtual List<Order> Oders { get; set; }
        #endregion
    }
}
