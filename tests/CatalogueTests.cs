/*
 * Builds catalogue data through the administrator's pages and checks creating, editing and
 * deleting authors, categories and books, including the cover upload and what a visitor without a
 * session may do. The static helpers are shared with the order and shop tests. Each one posts a
 * form, then reads the matching list to find the new record's id by its unique name.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace BookStore2.Tests
{
    public class CatalogueTests
    {
        public static string Unique(string prefix)
        {
            // "N" formats the Guid as 32 hex digits with no hyphens, and only the first eight are
            // kept, so a name such as Book plus eight hex digits stays short and is unlikely to
            // repeat.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // The id of the first Edit link after the cell that holds text, in the list at path.
        public static string IdOf(Browser admin, string path, string text)
        {
            admin.Get(path);
            // Finds the cell whose whole text equals the escaped value, then lazily, across lines,
            // the number in the first Edit link after it. When the list holds that name once, this
            // is its row's id.
            var link = Regex.Match(admin.Html, "<td>" + Regex.Escape(text) + "</td>.*?/Edit/(\\d+)\"", RegexOptions.Singleline);
            Assert.True(link.Success, text + " is not listed at " + path);
            return link.Groups[1].Value;
        }

        public static string CreateAuthor(Browser admin, string name)
        {
            admin.Post("Author/Create", ("AuthorName", name), ("Description", "About " + name), ("Status", "true"));
            return IdOf(admin, "Author/Index", name);
        }

        public static string CreateCategory(Browser admin, string name)
        {
            admin.Post("Category/Create", ("CategoryName", name), ("Status", "true"));
            return IdOf(admin, "Category/Index", name);
        }

        // Creates a shown book with a cover named after it and returns its id.
        public static string CreateBook(Browser admin, string name, string authorId, string categoryId,
            string price = "12", bool newArrival = false, bool bestSeller = false)
        {
            var form = new MultipartFormDataContent();
            // bool.ToString gives "True" or "False", and each field is sent under a "book."
            // prefixed name.
            foreach (var (field, value) in new[] { ("BookName", name), ("Price", price), ("Description", "About " + name),
                ("Status", "true"), ("NewArrival", newArrival.ToString()), ("BestSeller", bestSeller.ToString()),
                ("AuthorID", authorId), ("CategoryID", categoryId) })
            {
                form.Add(new StringContent(value), "book." + field);
            }
            // Larger than nginx keeps in memory, both ways.
            form.Add(new ByteArrayContent(new byte[100000]), "file", name + ".png");
            // The file part is named after the book, and the list later shows that name as the
            // cover path.
            admin.Post("Book/Create", form);
            return IdOf(admin, "Book/Index", name);
        }

        [Fact]
        public void CreateBookWithCover()
        {
            var admin = Browser.Admin();
            string name = Unique("Book");
            string id = CreateBook(admin, name, CreateAuthor(admin, Unique("Author")), CreateCategory(admin, Unique("Category")));
            // The cover keeps the uploaded file name and is served back from /img/products.
            Assert.Contains("<img src=\"/img/products/" + name + ".png\"", admin.Html);
            admin.Get("img/products/" + name + ".png");
            Assert.Equal(HttpStatusCode.OK, admin.Status);
            admin.Get("Book/Details/" + id);
            Assert.Contains("<h2>" + name + "</h2>", admin.Html);
        }

        [Fact]
        public void EditAndDeleteBook()
        {
            var admin = Browser.Admin();
            string name = Unique("Book");
            string author = CreateAuthor(admin, Unique("Author")), category = CreateCategory(admin, Unique("Category"));
            string id = CreateBook(admin, name, author, category);
            admin.Get("Book/Edit/" + id);
            Assert.Contains("name=\"book.Img\" type=\"hidden\" value=\"" + name + ".png\"", admin.Html);
            // The edit page holds the cover name in a hidden field, and this post sends it back
            // with no file, so the old cover must stay.
            admin.Post("Book/Edit/" + id, ("book.BookID", id), ("book.Img", name + ".png"), ("book.BookName", name + "x"),
                ("book.Price", "30.5"), ("book.Status", "true"), ("book.AuthorID", author), ("book.CategoryID", category));
            // Renaming keeps the id, and the new price shows as 30.5.
            Assert.Equal(id, IdOf(admin, "Book/Index", name + "x"));
            Assert.Matches("<td>" + name + "x</td><td>30.5</td>", admin.Html);
            Assert.Contains("/img/products/" + name + ".png", admin.Html);
            // Delete is a GET that redirects to the list, where the name must be gone.
            admin.Get("Book/Delete/" + id);
            Assert.Equal("/Book/Index", admin.Url);
            Assert.DoesNotContain(name, admin.Html);
        }

        [Fact]
        public void EmptyNamesShowErrors()
        {
            var admin = Browser.Admin();
            admin.Post("Author/Create", ("AuthorName", ""));
            Assert.Contains("Author Name must be required", admin.Html);
            admin.Post("Category/Edit/" + CreateCategory(admin, Unique("Category")), ("CategoryName", ""));
            Assert.Contains("Category name must be required", admin.Html);
            // A book posted without a file part is refused with this error.
            admin.Post("Book/Create", ("book.BookName", Unique("Book")), ("book.Price", "5"));
            Assert.Contains("Cover is required", admin.Html);
        }

        [Fact]
        public void VisitorIsSentHomeFromBookList()
        {
            var visitor = new Browser();
            visitor.Get("Book/Index");
            // The book list is where the admin lands, but a visitor without a session is
            // redirected home.
            Assert.Equal("/Home/Index", visitor.Url);
        }

        [Fact]
        public void VisitorCannotChangeCatalogue()
        {
            var admin = Browser.Admin();
            string author = Unique("Author"), category = Unique("Category"), book = Unique("Book");
            string authorId = CreateAuthor(admin, author), categoryId = CreateCategory(admin, category);
            string bookId = CreateBook(admin, book, authorId, categoryId);
            var visitor = new Browser();
            // The visitor's attempts below carry no login cookie, and each is checked afterwards
            // against the admin's lists.
            var form = new MultipartFormDataContent { { new StringContent(book + "new"), "book.BookName" } };
            form.Add(new ByteArrayContent(new byte[10]), "file", book + "new.png");
            visitor.Post("Book/Create", form);
            visitor.Post("Book/Edit/" + bookId, ("book.BookID", bookId), ("book.Img", book + ".png"), ("book.BookName", book + "x"),
                ("book.Price", "1"), ("book.AuthorID", authorId), ("book.CategoryID", categoryId));
            visitor.Get("Book/Delete/" + bookId);
            visitor.Post("Author/Create", ("AuthorName", author + "new"));
            visitor.Post("Author/Edit/" + authorId, ("AuthorID", authorId), ("AuthorName", author + "x"));
            visitor.Get("Author/Delete/" + authorId);
            visitor.Post("Category/Create", ("CategoryName", category + "new"));
            visitor.Post("Category/Edit/" + categoryId, ("CategoryID", categoryId), ("CategoryName", category + "x"));
            // If the visitor's create had gone through, this cover would exist; instead the
            // not-found page must be served.
            visitor.Get("img/products/" + book + "new.png");
            Assert.Contains("Page not found", visitor.Html);
            // Each record must keep its id and name, and no record with the "new" suffix may
            // appear.
            Assert.Equal(bookId, IdOf(admin, "Book/Index", book));
            Assert.DoesNotContain(book + "new", admin.Html);
            Assert.Equal(authorId, IdOf(admin, "Author/Index", author));
            Assert.DoesNotContain(author + "new", admin.Html);
            Assert.Equal(categoryId, IdOf(admin, "Category/Index", category));
            Assert.DoesNotContain(category + "new", admin.Html);
        }
    }
}
