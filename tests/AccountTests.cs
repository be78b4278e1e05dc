/*
 * Drives registration, login, logout, role changes and user deletion through the site as separate
 * Browser sessions, and checks their effects by reading the administrator's user list. Register is
 * shared with the shop tests. Row scrapes a user's id and role from the list's HTML, so the tests
 * find accounts through the pages rather than the database.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace BookStore2.Tests
{
    public class AccountTests
    {
        // Registers a member and returns its username (also its password, unless another is given).
        public static string Register(Browser visitor, string email = null, string name = null, string password = null)
        {
            // With no name given, Unique gives "u" plus eight hex digits, so each call registers a
            // fresh username. The email, password and confirmation are all derived from that name.
            name = name ?? CatalogueTests.Unique("u");
            visitor.Post("User/Register", ("FullName", "Test User"), ("Phone", "0123"), ("Username", name),
                ("Email", email ?? name + "@test.local"), ("Address", "1 Test Street"), ("Password", password ?? name),
                ("ConfirmPassword", password ?? name));
            return name;
        }

        // The user's row in the administrator's user list: its id and role.
        private static (string Id, string Role) Row(Browser admin, string username)
        {
            admin.Get("User/Index");
            // Singleline lets .*? cross lines. The pattern matches the id cell and the username
            // cell, then runs lazily to the first word-only cell followed by a cell that starts
            // with a link, and takes that cell as the role. The username goes in unescaped, which
            // works for the letters and digits Unique makes.
            var row = Regex.Match(admin.Html, @"<td>(\d+)</td><td>" + username + @"</td>.*?<td>(\w+)</td>\s*<td><a", RegexOptions.Singleline);
            Assert.True(row.Success, username + " not in the user list");
            return (row.Groups[1].Value, row.Groups[2].Value);
        }

        [Fact]
        public void RegisterMakesAMember()
        {
            var visitor = new Browser();
            string name = Register(visitor);
            // Url is the path of the last request after redirects, so a successful registration
            // ends on the home page.
            Assert.Equal("/Home/Index", visitor.Url);
            Assert.Equal("Member", Row(Browser.Admin(), name).Role);
        }

        [Fact]
        public void RegisterWithDifferentConfirmationShowsMessage()
        {
            var visitor = new Browser();
            visitor.Post("User/Register", ("FullName", "Test User"), ("Phone", "0123"), ("Username", "mismatch"),
                ("Email", "mismatch@test.local"), ("Address", "1 Test Street"), ("Password", "secret"), ("ConfirmPassword", "other"));
            Assert.Equal("/User/Register", visitor.Url);
            Assert.Contains("'ConfirmPassword' and 'Password' do not match.", visitor.Html);
        }

        [Fact]
        public void RegisterWithTakenEmailShowsError()
        {
            var visitor = new Browser();
            string name = Register(visitor);
            // This registers the same email under a new username: the error must show, and the
            // first account must still log in.
            Register(visitor, name + "@test.local");
            Assert.Contains("Email is already registered", visitor.Html);
            visitor.Post("User/Login", ("Username", name), ("Password", name));
            Assert.Equal("/Home/Index", visitor.Url);
        }

        [Fact]
        public void LoginWithWrongPasswordShowsError()
        {
            var visitor = new Browser();
            visitor.Post("User/Login", ("Username", "admin"), ("Password", "wrong1"));
            Assert.Contains("Wrong Username or Password", visitor.Html);
            visitor.Post("User/Login", ("Username", ""), ("Password", ""));
            Assert.Contains("Username is required", visitor.Html);
            Assert.Contains("Password is required", visitor.Html);
        }

        [Fact]
        public void MemberLoginReachesHomeAndLogoutEndsIt()
        {
            var visitor = new Browser();
            string name = Register(visitor);
            visitor.Post("User/Login", ("Username", name), ("Password", name));
            Assert.Equal("/Home/Index", visitor.Url);
            Assert.Contains("Log out", visitor.Html);
            visitor.Get("User/Logout");
            Assert.Equal("/Home/Index", visitor.Url);
            Assert.Contains("Log in", visitor.Html);
            Assert.DoesNotContain("Log out", visitor.Html);
        }

        [Fact]
        public void AdministratorLoginReachesBookList()
        {
            Assert.Equal("/Book/Index", Browser.Admin().Url);
        }

        [Fact]
        public void AdministratorEditsRole()
        {
            string name = Register(new Browser());
            var admin = Browser.Admin();
            string id = Row(admin, name).Id;
            admin.Get("User/Edit/" + id);
            Assert.Contains("value=\"" + name + "\"", admin.Html);
            var fields = new[] { ("UserID", id), ("FullName", "Test User"), ("Phone", "0123"), ("Username", name),
                ("Email", name + "@test.local"), ("Address", "1 Test Street"), ("Password", name), ("RollID", "99") };
            // fields[7] is the RollID pair, and it is swapped between the posts below. RollID 99
            // must be rejected with this error.
            admin.Post("User/Edit/" + id, fields);
            Assert.Contains("Roll ID is not exist", admin.Html);
            fields[7] = ("RollID", "3");
            // A fresh Browser has no login cookie, so its post of role 3 must change nothing.
            new Browser().Post("User/Edit/" + id, fields);
            Assert.Equal("Member", Row(admin, name).Role);
            // Role 4 is Staff by the seed order, and the admin's post redirects to the user list.
            fields[7] = ("RollID", "4");
            admin.Post("User/Edit/" + id, fields);
            Assert.Equal("/User/Index", admin.Url);
            Assert.Equal("Staff", Row(admin, name).Role);
        }

        [Fact]
        public void DeleteUserMakesACustomer()
        {
            string name = Register(new Browser());
            var admin = Browser.Admin();
            var visitor = new Browser();
            visitor.Get("User/DeleteUser/" + Row(admin, name).Id);
            Assert.Equal("Member", Row(admin, name).Role);
            // The visitor's request was ignored. The admin's request demotes the user to Customer
            // instead of removing the row, and that account can no longer log in.
            admin.Get("User/DeleteUser/" + Row(admin, name).Id);
            Assert.Equal("Customer", Row(admin, name).Role);
            visitor.Post("User/Login", ("Username", name), ("Password", name));
            Assert.Contains("Wrong Username or Password", visitor.Html);
            // An id with no user gives 404.
            admin.Get("User/DeleteUser/0");
            Assert.Equal(HttpStatusCode.NotFound, admin.Status);
        }
    }
}
