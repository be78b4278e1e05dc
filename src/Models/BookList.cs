/*
 * Declares a model class with no members.
 */
using System.Web;
using BookStore2.Models.EntityModel; 

namespace BookStore2.Models
{
    public class BookList
    {
    }
}
