/*
 * Places orders as anonymous visitors using the fixture's two books, then checks the
 * administrator's order list, detail page and status changes, plus creating, renaming and deleting
 * a role. ShopBooks is built once for the class and shared. xUnit makes a new instance per test,
 * so each test logs in its own admin.
 */
using System.Text.RegularExpressions;
using Xunit;
using static BookStore2.Tests.CatalogueTests;

namespace BookStore2.Tests
{
    public class OrderTests : IClassFixture<ShopBooks>
    {
        private readonly ShopBooks books;
        private readonly Browser admin = Browser.Admin();

        public OrderTests(ShopBooks books)
        {
            this.books = books;
        }

        // Places an order of two new books (7.5 each) and one best seller (11); returns the customer's email.
        private string PlaceOrder()
        {
            string email = Unique("buyer") + "@test.local";
            var visitor = new Browser();
            visitor.Post("Home/AddToCart", ("quantity", "2"), ("BookDetail.BookID", books.NewId));
            visitor.Post("Home/AddToCart", ("quantity", "1"), ("BookDetail.BookID", books.BestId));
            // The order is placed without a login under a fresh email, which is what Row searches
            // by.
            visitor.Post("Home/OrderProduct", ("email", email), ("txtAddress", "1 Test Street"), ("txtPhone", "0123"));
            return email;
        }

        // The order's row in the administrator's list: id, total, ship date and selected status.
        private GroupCollection Row(string email)
        {
            admin.Get("Order/Index");
            // Group 1 is the order id, group 2 the total as whole digits, group 3 the ship date
            // (which may be empty), and group 4 the name of the selected status option. The lazy
            // .*? stops at the first selected option after the row's cells.
            var row = Regex.Match(admin.Html, @"<td>(\d+)</td><td>[^<]+</td><td>" + email
                + @"</td><td>1 Test Street</td>\s*<td>(\d+)</td><td>([^<]*)</td>.*?selected=""selected"" value=""\d"">(\w+)<", RegexOptions.Singleline);
            Assert.True(row.Success, email + " has no order listed");
            return row.Groups;
        }

        [Fact]
        public void PlacedOrderIsListed()
        {
            var row = Row(PlaceOrder());
            // 26 = 2 × 7.5 + 11. The ship date cell stays empty and the status stays New until the
            // order is shipped.
            Assert.Equal("26", row[2].Value);
            Assert.Equal("", row[3].Value);
            Assert.Equal("New", row[4].Value);
        }

        [Fact]
        public void ShippedStatusStampsShipDate()
        {
            string email = PlaceOrder();
            // Status 4 is Shipped by the seed order, and setting it must fill in the ship date.
            admin.Post("Order/Edit", ("item.Order.OrderID", Row(email)[1].Value), ("item.Order.StatusOrderID", "4"));
            var row = Row(email);
            Assert.NotEqual("", row[3].Value);
            Assert.Equal("Shipped", row[4].Value);
        }

        [Fact]
        public void DetailListsBooksAndQuantities()
        {
            admin.Get("Order/Detail/" + Row(PlaceOrder())[1].Value);
            // Each line shows the book's name and its ordered quantity, 2 and 1 here.
            Assert.Contains("<tr><td>" + books.NewBook + "</td><td>2</td></tr>", admin.Html);
            Assert.Contains("<tr><td>" + books.BestBook + "</td><td>1</td></tr>", admin.Html);
        }

        [Fact]
        public void RoleCreateRenameDelete()
        {
            string name = Unique("Role");
            admin.Post("Roll/Create", ("RollName", name));
            string id = IdOf(admin, "Roll/Index", name);
            admin.Post("Roll/Edit/" + id, ("RollID", id), ("RollName", name + "x"));
            // Renaming keeps the role's id.
            Assert.Equal(id, IdOf(admin, "Roll/Index", name + "x"));
            admin.Get("Roll/Delete/" + id);
            Assert.Equal("/Roll/Index", admin.Url);
            Assert.DoesNotContain(name, admin.Html);
        }

        [Fact]
        public void VisitorCannotChangeOrdersOrRoles()
        {
            string email = PlaceOrder(), name = Unique("Role");
            admin.Post("Roll/Create", ("RollName", name));
            string id = IdOf(admin, "Roll/Index", name);
            var visitor = new Browser();
            // None of the visitor's posts may take effect: the order must stay New, and the role
            // must keep its id and name.
            visitor.Post("Order/Edit", ("item.Order.OrderID", Row(email)[1].Value), ("item.Order.StatusOrderID", "4"));
            visitor.Post("Roll/Create", ("RollName", name + "new"));
            visitor.Post("Roll/Edit/" + id, ("RollID", id), ("RollName", name + "x"));
            visitor.Get("Roll/Delete/" + id);
            Assert.Equal("New", Row(email)[4].Value);
            Assert.Equal(id, IdOf(admin, "Roll/Index", name));
            Assert.DoesNotContain(name + "new", admin.Html);
        }

        [Fact]
        public void RoleEmptyNameShowsError()
        {
            admin.Post("Roll/Create", ("RollName", ""));
            // An empty role name returns the form with this message.
            Assert.Contains("Roll name must be required!", admin.Html);
        }
    }
}
