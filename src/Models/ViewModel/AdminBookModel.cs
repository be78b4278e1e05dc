/*
 * Carries one book to an admin form together with the category and author choices shown as
 * drop-down items.
 */
using BookStore2.Models.EntityModel;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace BookStore2.Models.ViewModel
{
    public class AdminBookModel
    {
        #region get/set
        public Book book { get; set; }
        public IEnumerable<SelectListItem> Categories { get; set; }
        public IEnumerable<SelectListItem> Authors { get; set; }
        #endregion
    }
}
