/*
 * Maps an author row with a key, optional status, description and a required name. The virtual
 * Books list lets Entity Framework load the author's books on demand.
 */
using System.Collections.Generic;
using System.Web;

namespace BookStore2.Models.EntityModel
{
    public class Author
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int AuthorID { get; set; }
        public bool? Status { get; set; }
        public string Description { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string AuthorName { get; set; }

        public virtual List<Book> Books { get; set; }
    }
}
