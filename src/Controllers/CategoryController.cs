/*
 * Administers categories: each action checks that the session's user has RollID 3, else redirects
 * to Home's Index, and then lists, creates, edits or deletes Category rows through the
 * controller's own BookStoreModel. Successful writes save and redirect to Index, while a missing
 * name re-shows the form with the posted category.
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
    public class CategoryController : Controller
    {
        BookStoreModel db = new BookStoreModel();
        SessionManagement ss = new SessionManagement();
        // GET: Category
        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    return View(db.Categories.ToList());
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
        public ActionResult Create(Category c)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            // A null name adds an "Error" entry and returns the form with the posted values
            // instead of saving.
            if (c.CategoryName == null)
            {
                ModelState.AddModelError("Error", "Category name must be required");
                return View(c);
            }
            db.Categories.Add(c);
            db.SaveChanges();
            return RedirectToAction("Index");
        }
        public ActionResult Edit(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    Category c = db.Categories.Find(id);
                    return View(c);
                }
            }
            return RedirectToAction("Index", "Home");
        }
        [HttpPost]
        public ActionResult Edit(Category c)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            if (c.CategoryName == null)
            {
                ModelState.AddModelError("Error", "Category name must be required");
            }
            // Here the name error is added first and ModelState.IsValid then decides, so binding
            // errors on other fields also block the update, not just a missing name.
            if (ModelState.IsValid)
            {
                // Setting Modified attaches the posted category so SaveChanges updates all its
                // columns by key.
                db.Entry(c).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(c);
        }
        public ActionResult Delete(int id)
        {
            // The session checks are nested rather than combined, with the same effect: the Home
            // redirect unless the user has RollID 3, and 404 when the ID has no row.
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    Category c = db.Categories.Find(id);
                    if (c == null)
                    {
                        return HttpNotFound();
                    }
                    db.Categories.Remove(c);
                    db.SaveChanges();
                    return RedirectToAction("Index");
                }
            }
            return RedirectToAction("Index", "Home");
        }
    }
}
