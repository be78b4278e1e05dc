/*
 * Runs a bookstore storefront: it lists books by active status, bestseller or new-arrival flag,
 * category or search text, shows one book, and keeps a cart of OrderDetail items in ss.ListOrder.
 * AddToCart, SaveProduct and DeleteProduct change that cart, ShoppingCart displays it, and
 * OrderProduct turns it into a saved Order with detail rows and then clears it. The page actions
 * fill the shared IndexModel field and call _ListAllCategory first, which also sets the login name
 * the views receive.
 */
using BookStore2.Models.EntityModel;
using BookStore2.Models.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace BookStore2.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// One IndexModel per controller instance; each action fills only the parts its view needs
        /// before passing it on.
        /// </summary>
        IndexModel model = new IndexModel();
        BookStoreModel db = new BookStoreModel();
        Models.SessionManagement ss = new Models.SessionManagement();
        private List<Book> _ListAllBooks()
        {
            var rs = from pr in db.Books
                     where pr.Status == true
                     select pr;
            return rs.ToList();
        }
        /// <summary>
        /// Besides returning categories with Status true, sets model.UserLogin as a side effect: an
        /// empty string when no user is logged in, otherwise the username.
        /// </summary>
        private List<Category> _ListAllCategory()
        {
            var rs = from c in db.Categories where c.Status == true select c;
            List<Category> lstCat = rs.ToList();
            if (ss.UserLogin == null)
            {
                model.UserLogin = "";
            }
            else
            {
                model.UserLogin = ss.UserLogin.Username;
            }

            return lstCat;
        }

        private List<Book> _ListBooksBestSeller()
        {
            var rs = from pr in db.Books
                     where pr.Status == true && pr.BestSeller == true
                     select pr;
            return rs.ToList();
        }

        private List<Book> _ListNewBooks()
        {
            var rs = from pr in db.Books
                     where pr.Status == true && pr.NewArrival == true
                     select pr;
            return rs.ToList();
        }

        /// <summary>
        /// Matches books through their Categories navigation; no Status condition applies to book
        /// or category here, and an unknown id gives an empty list.
        /// </summary>
        private List<Book> _ListBooksByCategory(int id)
        {
            var rs = from cat in db.Categories
                     from b in db.Books
                     where cat.CategoryID == id && b.Categories.CategoryID == cat.CategoryID
                     select b;
            return rs.ToList();
        }

        /// <summary>
        /// Returns null when no book has this id.
        /// </summary>
        private Book _ProductDetail(int id)
        {
            Book book = (from b in db.Books
                        where b.BookID == id
                        select b).FirstOrDefault();
            return book;
        }

        /// <summary>
        /// Resolves a user id by email. A new user gets RollID 1 and a 12-character password cut
        /// from a 32-hex-digit GUID, with ConfirmPassword kept equal to it. SaveChanges runs before
        /// the return so that UserID is filled in.
        /// </summary>
        private int _RegistedMailUser(string email, string address, string phone)
        {
            User us = (from u in db.Users
                       where u.Email == email
                       select u).FirstOrDefault();
            if(us == null)
            {
                User u = new User();
                u.Address = address;
                u.Email = email;
                u.Phone = phone;
                u.RollID = 1;
                u.Password = Guid.NewGuid().ToString("N").Substring(0, 12);
                u.ConfirmPassword = u.Password;
                db.Users.Add(u);
                db.SaveChanges();

                return u.UserID;
            }
            else
            {
                // The existing user is a tracked entity, so this phone change is written by the
                // next SaveChanges in _PayOrder; the address is not updated.
                us.Phone = phone;
                us.ConfirmPassword = us.Password;
                return us.UserID;
            }
        }

        /// <summary>
        /// Order of steps matters: the user is resolved first, and the Order is saved before its
        /// details so that OrderID exists for them to reference.
        /// </summary>
        private void _PayOrder(string email, string address, string phone)
        {
            if(ss.ListOrder != null)
            {
                Order o = new Order();
                o.UserID = _RegistedMailUser(email, address, phone);
                o.DateOrder = DateTime.Now;
                o.StatusOrderID = 1;
                o.ShippingAdress = address;
                double total = 0;
                foreach(OrderDetail item in ss.ListOrder)
                {
                    Book bookPrice = db.Books.Where(x => x.BookID == item.BookID).FirstOrDefault();
                    // Uses the current database price, not a price held in the cart: 2 copies at
                    // 10.5 plus 1 at 8 give a total of 29. A cart book missing from the database
                    // leaves bookPrice null and throws here.
                    total += (int)item.Quantity * (double)bookPrice.Price;
                }
                o.Total = total;
                db.Orders.Add(o);
                db.SaveChanges();
                foreach(OrderDetail item in ss.ListOrder)
                {
                    item.OrderID = o.OrderID;
                    // Clearing the navigation properties stops Add from also attaching the Book
                    // and Order objects carried in the cart as new entities.
                    item.Books = null;
                    item.Order = null;
                    db.OrderDetails.Add(item);
                    db.SaveChanges();
                }
            }
            // Runs whether or not there was a cart, so the cart is always empty afterward.
            ss.ListOrder = null;
        }
        // GET: Home
        public ActionResult Index()
        {
            model.ListBooks = _ListAllBooks();
            model.ListCategories = _ListAllCategory();
            return View(model);
        }

        public ActionResult NewArrivals()
        {
            model.ListCategories = _ListAllCategory();
            model.ListBooks = _ListNewBooks();
            return View("Index", model);
        }

        public ActionResult BestSeller()
        {
            model.ListCategories = _ListAllCategory();
            model.ListBooks = _ListBooksBestSeller();
            return View("Index", model);
        }

        public ActionResult ListBooksByCategory(int id)
        {
            model.ListCategories = _ListAllCategory();                      
            model.ListBooks = _ListBooksByCategory(id);
            return View("Index", model);
        }

        public ActionResult DetailProduct(int id)
        {
            model.ListCategories = _ListAllCategory();
            model.BookDetail = _ProductDetail(id);
            return View(model);
        }

        public ActionResult ShoppingCart()
        {
            model.ListCategories = _ListAllCategory();
            // Builds new detail objects with the Book loaded from the database, so the view shows
            // current book data rather than what the cart stored.
            List<OrderDetail> ls = new List<OrderDetail>();
            if(ss.ListOrder != null)
            {
                foreach (OrderDetail item in ss.ListOrder)
                {
                    Book b = db.Books.Where(x => x.BookID == item.BookID).FirstOrDefault();
                    var od = new OrderDetail();
                    od.Books = b;
                    od.Quantity = item.Quantity;
                    ls.Add(od);
                }              
            }
            model.ListOrderDetail = ls;
            if (ss.UserLogin != null)
            {
                // Lets the checkout form start with the logged-in user's email.
                ViewBag.UserEmail = ss.UserLogin.Email;
            }
            // Nếu chưa đăng nhập
            else
            {
                ViewBag.UserEmail = "";
            }
            return View(model);
        }

        public ActionResult AddToCart(IndexModel model)
        {
            int quan = model.quantity;
            // Clamps the quantity to 1..20: 0 or a negative value becomes 1, and 25 becomes 20.
            if (quan < 2)
            {
                quan = 1;
            }
            else if (quan > 20)
            {
                quan = 20;
            }
            if(ss.ListOrder == null)
            {
                ss.ListOrder = new List<OrderDetail>();
                var it = new OrderDetail();
                // Requires model.BookDetail to be bound, since its BookID keys the cart entry.
                it.BookID = model.BookDetail.BookID;
                it.Books = model.BookDetail;
                it.Quantity = quan;
                ss.ListOrder.Add(it);
            }
            else
            {
                // Holds the matched BookID; it stays -1 when the book is not in the cart yet.
                int check = -1;          
                foreach(OrderDetail item in ss.ListOrder)
                {
                    if (item.BookID == model.BookDetail.BookID)
                    {
                        check = item.BookID;
                        // Merging keeps the 20 cap: 15 in the cart plus 8 more gives 20, not 23.
                        if(item.Quantity + quan > 20)
                        {
                            item.Quantity = 20;
                        }
                        else
                        {
                            item.Quantity += quan;
                        }
                                             
                    }
                }
                if(check == -1)
                {
                    var it = new OrderDetail();
                    it.BookID = model.BookDetail.BookID;
                    it.Books = model.BookDetail;
                    it.Quantity = quan;
                    ss.ListOrder.Add(it);
                }
            }
     
            return RedirectToAction("ShoppingCart");
        }

       
        public ActionResult OrderProduct(FormCollection collection)
        {
            // update order and orderdetails
            String email = collection["email"];
            String address = collection["txtAddress"];
            String phone = collection["txtPhone"];
            _PayOrder(email, address, phone);
            return View("CompletedPaychart");
        
        }

        public ActionResult DeleteProduct(int id)
        {
            // With no cart both calls are skipped; with no matching item Remove gets null and the
            // list is unchanged.
            OrderDetail od = ss.ListOrder?.Where(item => item.BookID == id).FirstOrDefault();
            ss.ListOrder?.Remove(od);
            return RedirectToAction("ShoppingCart");
        }

        public ActionResult SaveProduct(FormCollection collection)
        {
            // int.Parse throws if either form field is missing or not a number.
            int id = int.Parse(collection["item.Books.BookID"]);
            int quantity = int.Parse(collection["item.Quantity"]);
            if (quantity < 2)
            {
                quantity = 1;
            }
            else if (quantity > 20)
            {
                quantity = 20;
            }
            // Matches on item.Books.BookID, so it depends on AddToCart having set Books on each
            // cart entry.
            OrderDetail od = ss.ListOrder?.Where(item => item.Books.BookID == id).FirstOrDefault();
            if (od != null)
            {
                od.Quantity = quantity;
            }
            return RedirectToAction("ShoppingCart");
        }

        public ActionResult SearchBook(String textsearch)
        {
            model.ListCategories = _ListAllCategory();
            // The Contains calls are evaluated by the database as substring matches over title,
            // description and author fields; no Status condition applies.
            var rs = from b in db.Books
                     where b.BookName.Contains(textsearch)
                     || b.Description.Contains(textsearch)
                     || b.Authors.AuthorName.Contains(textsearch)
                     || b.Authors.Description.Contains(textsearch)
                     select b;
            model.ListBooks = rs.ToList();              
            return View("Index", model);
        }

        /// <summary>
        /// OrderProduct renders this same view directly after payment.
        /// </summary>
        public ActionResult CompletedPaychart()
        {
            return View();
        }

    }
}
