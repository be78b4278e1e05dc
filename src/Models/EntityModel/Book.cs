/*
 * Maps a book row with a required name, price and image, optional flags, and the foreign keys
 * AuthorID and CategoryID. Its virtual Authors and Categories properties point to the related
 * Author and Category rows.
 */
using System;
using System.Web;


namespace BookStore2.Models.EntityModel
{
    public class Book
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int BookID { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string BookName { get; set; }

        /// <summary>
        /// The pattern accepts digits with an optional decimal part, such as 12 or 12.50, and is
        /// tested against the price's text form.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression(@"[0-9]+(\.[0-9]+)?",ErrorMessage="User number only")]
        [System.ComponentModel.DataAnnotations.Required]
        public Double? Price { get; set; }
        public string Description { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public string Img { get; set; }
        public bool? Status { get; set; }
        public bool? NewArrival { get; set; }
        public bool? BestSeller { get; set; }
        public int AuthorID { get; set; }
        public int CategoryID { get; set; }
        
        //ref
        public virtual Author Authors { get; set; }
        public virtual Category Categories { get; set; }

    }
}
