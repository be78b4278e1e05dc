/*
 * Pairs a single User with a collection of Roll rows for a view to use together.
 */
using System.Collections.Generic;
using System.Web;
using BookStore2.Models.EntityModel; 

namespace BookStore2.Models
{
    public class AdminModel
    {
        public User Users { get; set; }

        public IEnumerable<Roll> RollList { get; set; }
    }
}
