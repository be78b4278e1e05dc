/*
 * Administers authors through list, create, edit and delete actions, each allowed only when the
 * session's logged-in user has RollID 3 and otherwise redirected to Home's Index. Every action
 * reads or writes through the controller's own BookStoreModel context, and the GET/POST pairs for
 * Create and Edit both repeat that check before touching data. Posts that change data call
 * SaveChanges and then redirect to Index.
 */
using BookStore2.Models.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BookStore2.Models;

namespace BookStore2.Controllers
{
    public class AuthorController : Controller
    {
        /// <summary>
        /// One context and one session wrapper are created per controller instance, and every
        /// action below checks ss.UserLogin before querying through db.
        /// </summary>
        BookStoreModel db = new BookStoreModel();
        SessionManagement ss = new SessionManagement();
        // GET: Author
        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                // Both conditions must hold: a null UserLogin stops the check before RollID is
                // read, and any RollID other than 3 falls through to the Home redirect.
                if (ss.UserLogin.RollID == 3)
                {
                    return View(db.Authors.ToList());
                }
            }
            return RedirectToAction("Index", "Home");
        }

        public ActionResult Create()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    return View();
                }
            }
            return RedirectToAction("Index", "Home");
        }
        [HttpPost]
        public ActionResult Create(Author a)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // Only a null name is rejected; the error goes under the key "Error" and the form is
            // shown again without saving.
            if (a.AuthorName == null)
            {
                ModelState.AddModelError("Error", "Author Name must be required");
                return View();
            }
            db.Authors.Add(a);
            db.SaveChanges();
            return RedirectToAction("Index");
        }
        public ActionResult Edit(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    Author a = db.Authors.Find(id);
                    return View(a);
                }
            }
            return RedirectToAction("Index", "Home");
        }
        [HttpPost]
        public ActionResult Edit(Author a)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            if (a.AuthorName == null)
            {
                ModelState.AddModelError("Error", "Author Name must be required");
                return View(a);
            }
            // Marking the posted Author as Modified attaches it, so SaveChanges updates every
            // mapped column from the posted values, matched by the posted key.
            db.Entry(a).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
            return RedirectToAction("Index");
        }
        public ActionResult Delete(int id)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // Deletion happens on this request itself: Find by primary key, 404 if absent,
            // otherwise remove and save.
            Author a = db.Authors.Find(id);
            if (a == null)
            {
                return HttpNotFound();
            }
            db.Authors.Remove(a);
            db.SaveChanges();
            return RedirectToAction("Index");
        }
    }
}
