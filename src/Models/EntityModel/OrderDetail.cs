/*
 * Records one line of an order, giving how many copies of one book belong to it, linked through
 * the OrderID and BookID keys.
 */
namespace BookStore2.Models.EntityModel
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public partial class OrderDetail
    {
        #region getterAndSetter
        [Key]
        public int OrderDetailID { get; set; }
        public System.Nullable<int> Quantity { get; set; }
        public int OrderID { get; set; }
        public virtual Order Order { get; set; }
        public int BookID { get; set; }
        public virtual Book Books { get; set; }
        #endregion
    }
}
