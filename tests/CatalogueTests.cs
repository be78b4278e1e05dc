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
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // The id of the first Edit link after the cell that holds text, in the list at path.
        public static string IdOf(Browser admin, string path, string text)
        {
            admin.Get(path);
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
            foreach (var (field, value) in new[] { ("BookName", name), ("Price", price), ("Description", "About " + name),
                ("Status", "true"), ("NewArrival", newArrival.ToString()), ("BestSeller", bestSeller.ToString()),
                ("AuthorID", authorId), ("CategoryID", categoryId) })
            {
                form.Add(new StringContent(value), "book." + field);
            }
            // Larger than nginx keeps in memory, both ways.
            form.Add(new ByteArrayContent(new byte[100000]), "file", name + ".png");
            admin.Post("Book/Create", form);
            return IdOf(admin, "Book/Index", name);
        }

        [Fact]
        public void CreateBookWithCover()
        {
            var admin = Browser.Admin();
            string name = Unique("Book");
            string id = CreateBook(admin, name, CreateAuthor(admin, Unique("Author")), CreateCategory(admin, Unique("Category")));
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
            admin.Post("Book/Edit/" + id, ("book.BookID", id), ("book.Img", name + ".png"), ("book.BookName", name + "x"),
                ("book.Price", "30"), ("book.Status", "true"), ("book.AuthorID", author), ("book.CategoryID", category));
            Assert.Equal(id, IdOf(admin, "Book/Index", name + "x"));
            Assert.Matches("<td>" + name + "x</td><td>30</td>", admin.Html);
            Assert.Contains("/img/products/" + name + ".png", admin.Html);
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
        }

        [Fact]
        public void VisitorIsSentHomeFromBookList()
        {
            var visitor = new Browser();
            visitor.Get("Book/Index");
            Assert.Equal("/Home/Index", visitor.Url);
        }
    }
}
