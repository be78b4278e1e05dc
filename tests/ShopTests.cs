/*
 * Checks the shop as an anonymous visitor: the new arrival, best seller and category lists,
 * search, the book page, the cart and ordering. ShopBooks creates a new arrival and a best seller
 * through the admin pages once per test class, so each list is tested by which of the two it
 * shows. Each test gets a fresh Browser, so its cart starts empty.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BookStore2.Tests.CatalogueTests;

namespace BookStore2.Tests
{
    // Two books made through the admin pages: a new arrival and a best seller, each in a category of its own.
    public class ShopBooks
    {
        /// <summary>
        /// Field initializers run before the constructor, so the unique names exist by the time it
        /// creates the records.
        /// </summary>
        public readonly string Author = Unique("Author"), NewBook = Unique("New"), BestBook = Unique("Best");
        public readonly string NewCategory, NewId, BestId;

        public ShopBooks()
        {
            var admin = Browser.Admin();
            string author = CreateAuthor(admin, Author);
            // NewCategory holds the category's id, not its name. The best seller's category id is
            // not kept.
            NewCategory = CreateCategory(admin, Unique("Category"));
            NewId = CreateBook(admin, NewBook, author, NewCategory, price: "7.5", newArrival: true);
            BestId = CreateBook(admin, BestBook, author, CreateCategory(admin, Unique("Category")), price: "11", bestSeller: true);
        }
    }

    public class ShopTests : IClassFixture<ShopBooks>
    {
        private readonly ShopBooks books;
        /// <summary>
        /// xUnit builds a class instance per test, so this visitor and its cart are new for each
        /// test.
        /// </summary>
        private readonly Browser visitor = new Browser();

        public ShopTests(ShopBooks books)
        {
            this.books = books;
        }

        /// <summary>
        /// With justNew true, the page must show the new arrival and not the best seller; with
        /// false, the reverse.
        /// </summary>
        private void AssertListsJustNew(string path, bool justNew)
        {
            visitor.Get(path);
            Assert.Equal(justNew, visitor.Html.Contains(books.NewBook));
            Assert.NotEqual(justNew, visitor.Html.Contains(books.BestBook));
        }

        private string CartCount()
        {
            // Reads n from the "Cart (n)" text of the last page fetched. With no match this gives
            // an empty string.
            return Regex.Match(visitor.Html, @"Cart \((\d+)\)").Groups[1].Value;
        }

        private string[] CartQuantities()
        {
            visitor.Get("Home/ShoppingCart");
            // Returns the cart page's quantity inputs in page order. An empty cart gives an empty
            // array.
            return Regex.Matches(visitor.Html, "name=\"item.Quantity\" type=\"text\" value=\"(\\d+)\"")
                .Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ListsShowJustTheirBooks()
        {
            AssertListsJustNew("Home/NewArrivals", true);
            AssertListsJustNew("Home/BestSeller", false);
            AssertListsJustNew("Home/ListBooksByCategory/" + books.NewCategory, true);
            Assert.Contains("<a href=\"/Home/ListBooksByCategory/" + books.NewCategory + "\">", visitor.Html);
            Assert.Contains("<a href=\"/Home/DetailProduct/" + books.NewId + "\">", visitor.Html);
            Assert.Contains("<img src=\"/img/products/" + books.NewBook + ".png\"", visitor.Html);
        }

        [Fact]
        public void SearchFindsTitleAndAuthor()
        {
            AssertListsJustNew("Home/SearchBook?textsearch=" + books.NewBook, true);
            visitor.Get("Home/SearchBook?textsearch=" + books.Author);
            Assert.Contains(books.NewBook, visitor.Html);
            Assert.Contains(books.BestBook, visitor.Html);
        }

        [Fact]
        public void BookPageShowsBookAndCartForm()
        {
            visitor.Get("Home/DetailProduct/" + books.BestId);
            Assert.Contains("<h2>" + books.BestBook + "</h2>", visitor.Html);
            Assert.Contains("Author: " + books.Author, visitor.Html);
            Assert.Contains("Price: 11", visitor.Html);
            Assert.Contains("name=\"BookDetail.BookID\" type=\"hidden\" value=\"" + books.BestId + "\"", visitor.Html);
        }

        [Fact]
        public void AddToCartClampsAndMerges()
        {
            // A quantity of 0 is raised to 1.
            visitor.Post("Home/AddToCart", ("quantity", "0"), ("BookDetail.BookID", books.NewId));
            Assert.Equal(new[] { "1" }, CartQuantities());
            // Three more of the same book merge into the existing line: 1 + 3 = 4.
            visitor.Post("Home/AddToCart", ("quantity", "3"), ("BookDetail.BookID", books.NewId));
            Assert.Equal(new[] { "4" }, CartQuantities());
            // 30 of another book is cut to 20 on a second line. The header count is the sum of the
            // quantities, 4 + 20 = 24.
            visitor.Post("Home/AddToCart", ("quantity", "30"), ("BookDetail.BookID", books.BestId));
            Assert.Equal(new[] { "4", "20" }, CartQuantities());
            Assert.Equal("24", CartCount());
        }

        [Fact]
        public void CartLineChangesAndGoes()
        {
            visitor.Post("Home/AddToCart", ("quantity", "1"), ("BookDetail.BookID", books.NewId));
            visitor.Post("Home/SaveProduct", ("item.Books.BookID", books.NewId), ("item.Quantity", "5"));
            Assert.Equal(new[] { "5" }, CartQuantities());
            // The line total is 5 × 7.5 = 37.5.
            Assert.Contains("<td>37.5</td>", visitor.Html);
            // A negative quantity is raised to 1.
            visitor.Post("Home/SaveProduct", ("item.Books.BookID", books.NewId), ("item.Quantity", "-3"));
            Assert.Equal(new[] { "1" }, CartQuantities());
            visitor.Get("Home/DeleteProduct/" + books.NewId);
            Assert.Empty(CartQuantities());
        }

        [Fact]
        public void OrderEmptiesCartAndMakesCustomer()
        {
            string email = Unique("buyer") + "@test.local";
            visitor.Post("Home/AddToCart", ("quantity", "2"), ("BookDetail.BookID", books.NewId));
            visitor.Post("Home/OrderProduct", ("email", email), ("txtAddress", "1 Test Street"), ("txtPhone", "0123"));
            Assert.Contains("Your order has been placed.", visitor.Html);
            Assert.Empty(CartQuantities());
            Assert.Equal("0", CartCount());
            // The order empties the cart and records the buyer as a Customer by email. That email
            // can still register and log in as a member.
            var admin = Browser.Admin();
            admin.Get("User/Index");
            Assert.Matches("<td>" + email + @"</td>.*\s*<td>Customer</td>", admin.Html);
            string name = AccountTests.Register(visitor, email);
            visitor.Post("User/Login", ("Username", name), ("Password", name));
            Assert.Equal("/Home/Index", visitor.Url);
        }

        [Fact]
        public void MemberOrdersWithItsEmail()
        {
            // Another member signed up first under the same username, with its own email and password.
            string name = AccountTests.Register(new Browser());
            AccountTests.Register(visitor, name + "@test.other", name, "other1");
            visitor.Post("User/Login", ("Username", name), ("Password", "other1"));
            visitor.Post("Home/AddToCart", ("quantity", "1"), ("BookDetail.BookID", books.BestId));
            // The form is filled with the second account's email, the one whose password logged
            // in, not the first account registered under the same username.
            Assert.Contains("name=\"email\" type=\"text\" value=\"" + name + "@test.other\"", visitor.Html);
            visitor.Post("Home/OrderProduct", ("email", name + "@test.other"), ("txtAddress", "2 Test Street"), ("txtPhone", "999"));
            Assert.Contains("Your order has been placed.", visitor.Html);
        }

        [Fact]
        public void UnknownAddressShowsNotFound()
        {
            visitor.Get("No/Such/Page");
            Assert.Contains("Page not found", visitor.Html);
            // The not-found page echoes the requested path.
            Assert.Contains("/No/Such/Page", visitor.Html);
        }
    }
}
