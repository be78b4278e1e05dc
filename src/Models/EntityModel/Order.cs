/*
 * Holds one placed order: its order and ship dates, total, shipping address, the owning user and
 * an optional status, with its line items reachable through the OrderDetail list.
 */
namespace BookStore2.Models.EntityModel
{

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public partial class Order
    {
        #region getterAndSetter
        [Key]
        public int OrderID { get; set; }
        public System.Nullable<System.DateTime> DateOrder { get; set; }
        public System.Nullable<double> Total { get; set; }
        public System.Nullable<System.DateTime> ShipDateOrder { get; set; }
        public string ShippingAdress { get; set; }
        public int UserID { get; set; }
        public virtual User User { get; set; }
        /// <summary>
        /// Nullable, so an order can exist with no status linked; the StatusOrder navigation then
        /// has no row behind it.
        /// </summary>
        public System.Nullable<int> StatusOrderID { get; set; }
        public virtual StatusOrder StatusOrder { get; set; }
        public virtual List<OrderDetail> OrderDetail { get; set; }

        #endregion
    }

}
