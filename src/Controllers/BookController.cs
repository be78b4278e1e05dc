/*
 * Manages books through a list, create, edit and delete flow open only to users whose RollID is 3,
 * plus a Details page with no session check. Create and Edit fill AdminBookModel with dropdown
 * lists of active authors and categories; the Edit lists come from GetAuthor and GetCategory with
 * the book's current choice preselected. Creating a book also saves the uploaded cover under
 * ~/img/products and keeps only its file name on the book. Writes go through the controller's
 * BookStoreModel and end in a redirect to Index.
 */
using BookStore2.Models.EntityModel;
using BookStore2.Models.ViewModel;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using BookStore2.Models;

namespace BookStore2.Controllers
{
    public class BookController : Controller
    {
        /// <summary>
        /// indexModel backs Details and bookModel backs the Edit form; both are created fresh with
        /// each controller instance.
        /// </summary>
        private IndexModel indexModel = new IndexModel();
        private AdminBookModel bookModel = new AdminBookModel();
        private BookStoreModel db = new BookStoreModel();
        SessionManagement ss = new SessionManagement();
        // GET: Book
        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    return View(db.Books.ToList());
                }
            }
            return RedirectToAction("Index", "Home");
        }
        /// <summary>
        /// Returns the first book with the given ID, or null when none matches, since
        /// FirstOrDefault yields the default for no rows.
        /// </summary>
        public Book ProductDetail(int id)
        {
            Book book = db.Books.Where(b => b.BookID == id).FirstOrDefault();
            return book;
        }
        /// <summary>
        /// Wraps the looked-up book in IndexModel for the view; unlike the admin actions, no
        /// session check is made here.
        /// </summary>
        public ActionResult Details(int id)
        {
            indexModel.BookDetail = ProductDetail(id);
            return View(indexModel);
        }
        public ActionResult Create()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    // Only rows with Status true are offered, and both lists are materialized
                    // before projection, so the SelectListItem mapping runs in memory.
                    List<Category> category = db.Categories
                                           .Where(c => c.Status == true).ToList();
                    List<Author> author = db.Authors
                                            .Where(a => a.Status == true).ToList();
                    AdminBookModel listauthorcategory = new AdminBookModel
                    {
                        Authors = author.Select(x => new SelectListItem
                        {
                            Value = x.AuthorID.ToString(),
                            Text = x.AuthorName,
                        }),
                        Categories = category.Select(x => new SelectListItem
                        {
                            Value = x.CategoryID.ToString(),
                            Text = x.CategoryName,
                        }),
                    };
                    return View(listauthorcategory);
                }
            }
            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        public ActionResult Create(AdminBookModel model, HttpPostedFileBase file)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // Calling the GET Create rebuilds the dropdown lists; the ModelState error added just
            // before stays on this controller, so the re-rendered form can show it.
            if (file == null)
            {
                ModelState.AddModelError("file", "Cover is required");
                return Create();
            }

            Book book = model.book;
            //  save image
            var fileName = Path.GetFileName(file.FileName);
            book.Img = fileName;
            string path = Path.Combine(Server.MapPath("~/img/products"), fileName);
            file.SaveAs(path);

            db.Books.Add(book);
            db.SaveChanges();
            return RedirectToAction("Index");
        }
        /// <summary>
        /// Returns active authors sorted by name, with Selected set on the entry whose AuthorID
        /// equals id; an id matching no active author leaves nothing selected.
        /// </summary>
        public IEnumerable<SelectListItem> GetAuthor(int id)
        {

            IEnumerable<Author> authors = db.Authors.Where(a => a.Status == true).ToList();

            return authors.OrderBy(author => author.AuthorName)
                             .Select(author => new SelectListItem
                             {
                                 Selected = (author.AuthorID == id),
                                 Value = author.AuthorID.ToString(),
                                 Text = author.AuthorName,
                             });
        }
        /// <summary>
        /// Same shape as GetAuthor for categories: active only, ordered by CategoryName, with the
        /// one matching id preselected.
        /// </summary>
        public IEnumerable<SelectListItem> GetCategory(int id)
        {
            IEnumerable<Category> categories = db.Categories
                                              .Where(c => c.Status == true).ToList();
            return categories.OrderBy(category => category.CategoryName)
                            .Select(category => new SelectListItem
                            {
                                Selected = (category.CategoryID == id),
                                Value = category.CategoryID.ToString(),
                                Text = category.CategoryName,
                            });
        }

        public ActionResult Edit(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    // Loads the book by key, then preselects its current author and category in
                    // the dropdowns.
                    bookModel.book = db.Books.Find(id);
                    bookModel.Authors = GetAuthor(bookModel.book.AuthorID);
                    bookModel.Categories = GetCategory(bookModel.book.CategoryID);

                    return View(bookModel);
                }
            }
            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        public ActionResult Edit([Bind(Exclude = "ID")] AdminBookModel model)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            Book book = model.book;
            db.Entry(book).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
            return RedirectToAction("Index");
        }


        public ActionResult Delete(int id)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // Removes by key on this request itself, returning 404 when no book has that ID.
            Book book = db.Books.Find(id);
            if (book == null)
            {
                return HttpNotFound();
            }
            db.Books.Remove(book);
            db.SaveChanges();
            return RedirectToAction("Index");
        }
    }
}
