/*
 * Handles listing, editing and removal of users for sessions with RollID 3, and login, logout and
 * self-registration for anyone. Login stores the matched User in SessionManagement, and the role
 * checks here and in the other controllers read it back. Registration either adds a new user with
 * role 2 or upgrades an existing guest record that has the same email. DeleteUser keeps the row
 * and sets RollID to 1, and because Login refuses roles 0 and 1, that user can no longer sign in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BookStore2.Models;
using System.Data.Entity;
using BookStore2.Models.EntityModel;

namespace BookStore2.Controllers
{
    public class UserController : Controller
    {
        //GET: /User/

        SessionManagement ss = new SessionManagement();
        BookStoreModel db = new BookStoreModel();

        private List<User> _ListAllUsers()
        {
            var query = from u in db.Users select u ;

            var item = query.ToList<User>();
           
            return item;
        }


        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {


                    return View(_ListAllUsers());
                   
                }
            }
            return RedirectToAction("Index", "Home");
        }

        public ActionResult Edit(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    var item = db.Users.Find(id);
                    return View(item);

                }
            }
            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        public ActionResult Edit(User u)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // The posted RollID must match an existing Roll row; otherwise the form is redisplayed
            // with a RollIDError.
            var roll = db.Rolls.Where(i => i.RollID == u.RollID).FirstOrDefault<Roll>();
            if (roll == null)
            {
                ModelState.AddModelError("RollIDError", "Roll ID is not exist");
                return View(u);
            }
            // Copies Password into ConfirmPassword so the two match when the posted entity is
            // saved as Modified.
            u.ConfirmPassword = u.Password;
            db.Entry(u).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();

            return RedirectToAction("Index", "User");
        }

        public ActionResult DeleteUser(int id)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            var user = db.Users.Find(id); 
            if (user == null)
            {
                return HttpNotFound();
            }
            // Demotes the user to role 1 instead of removing the row, so the user stays in the
            // list but Login no longer accepts them.
            user.RollID = 1;
            user.ConfirmPassword = user.Password;
            db.SaveChanges();


            // Renders the Index view directly with a freshly loaded list, so the browser stays on
            // the DeleteUser URL.
            return View("Index",_ListAllUsers());
  
        }

        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Login(User u)
        {

            // Missing fields add model errors but do not stop the lookup below. The form comes
            // back with these errors only when no user matches.
            if (string.IsNullOrEmpty(u.Username))
            {
                ModelState.AddModelError("Username", "Username is required");
            }
            if (string.IsNullOrEmpty(u.Password))
            {
                
                    ModelState.AddModelError("Password", "Password is required");
            }
                // The login match needs an exact username and password and excludes roles 0 and 1.
                // The staff lookup checks the username alone, so a matched login with RollID 3 or
                // 4 goes to Book/Index and anyone else goes to Home/Index.
                var uLogin = db.Users.Where(p => p.Username.Equals(u.Username) && p.Password.Equals(u.Password) && p.RollID != 0 && p.RollID != 1).FirstOrDefault<User>();
                var staff = db.Users.Where(p => p.Username.Equals(u.Username) && (p.RollID == 3 || p.RollID == 4)).FirstOrDefault<User>();
            
                if (uLogin != null)
                {
                    ss.UserLogin = uLogin;
                    if (staff!=null)
                    {
                        return RedirectToAction("Index", "Book");
                    }
                    else
                    {
                        return RedirectToAction("Index", "Home");
                    }
                }

                ModelState.AddModelError("Check", "Wrong Username or Password");
           
            return View(u);
        }

        public ActionResult Register()
        {
         return View();
        }

        [HttpPost]
        public ActionResult Register(User u)
        {
            if (ModelState.IsValid)
            {
                // The email lookup decides whether to insert a new row or to claim an existing
                // one.
                var registeredUser = db.Users.Where(item => item.Email == u.Email).FirstOrDefault<User>();

                // Only a guest's record from an order (no username, role 1) may be claimed.
                if (registeredUser != null && (registeredUser.Username != null || registeredUser.RollID != 1))
                {
                    ModelState.AddModelError("Email", "Email is already registered");
                    return View(u);
                }
                // Claiming a guest record promotes it to role 2 and copies the posted credentials
                // and profile onto the tracked entity, so SaveChanges updates that row instead of
                // inserting. For example, a guest row with RollID 1 and no username keeps its
                // UserID and gains the new Username.
                if (registeredUser != null)
                {
                    registeredUser.RollID = 2;
                    registeredUser.Username = u.Username;
                    registeredUser.Password = u.Password;
                    registeredUser.ConfirmPassword = u.ConfirmPassword;
                    registeredUser.Address = u.Address;
                    registeredUser.FullName = u.FullName;
                    registeredUser.Phone = u.Phone;
                    registeredUser.Sex = u.Sex;

                    db.SaveChanges();
                }
                else
                {

                    u.RollID = 2;
                    db.Users.Add(u);
                    db.SaveChanges();
                }

                // A role-3 session that creates an account returns to the user list. Everyone else
                // goes to Home/Index, because registering does not log the new user in.
                if (ss.UserLogin != null)
                {
                    if (ss.UserLogin.RollID == 3)
                    {

                        return RedirectToAction("Index");
                    }
                }

                return RedirectToAction("Index","Home");
            }

            return View(u);
        }

        public ActionResult Logout()
        {
            // Clears the session user, so every role check treats the next request as anonymous.
            ss.RemoveUserLogin();
            return RedirectToAction("Index","Home");
        }

	}
}
