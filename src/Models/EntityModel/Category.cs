/*
 * Maps a category row with a key, a required name and an optional status. Its virtual Books list
 * holds the books whose CategoryID points to this category.
 */
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;
namespace BookStore2.Models.EntityModel
{
    public class Category
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int CategoryID { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string CategoryName { get; set; }
        public bool? Status { get; set; }

        public virtual List<Book> Books { get; set; }

    }
}
