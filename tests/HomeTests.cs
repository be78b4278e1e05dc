/*
 * Requests the root path without a session and checks for status 200, the layout's Book Store
 * heading linking home, and the book list.
 */
using System.Net;
using Xunit;

namespace BookStore2.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomePageShowsLayoutAndBookList()
        {
            var visitor = new Browser();
            visitor.Get("");
            Assert.Equal(HttpStatusCode.OK, visitor.Status);
            Assert.Contains("<h1><a href=\"/Home/Index\">Book Store</a></h1>", visitor.Html);
            Assert.Contains("<ul class=\"books\">", visitor.Html);
        }
    }
}
