/*
 * Provides list, create, edit and delete for Roll records. Each action first requires a session
 * user with RollID 3 and otherwise redirects to Home/Index. Posted rolls with a null RollName are
 * refused with a model error, and successful writes redirect back to Index.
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
    public class RollController : Controller
    {
        // GET: /Roll/

         BookStoreModel db = new BookStoreModel();
         SessionManagement ss = new SessionManagement();

        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    var rolls = db.Rolls.ToList<Roll>();
                    return View(rolls);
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

        /// <summary>
        /// A null name adds an error under the key Error and redisplays the roll as submitted,
        /// without saving.
        /// </summary>
        [HttpPost]
        public ActionResult Create(Roll r)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            if (r.RollName == null)
            {
                ModelState.AddModelError("Error", "Roll name must be required!");
                return View(r);
            }

            db.Rolls.Add(r);
            db.SaveChanges();

            return RedirectToAction("Index");

        }

        public ActionResult Edit(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    // Find returns null for an unknown id, and the view is then rendered with no
                    // model.
                    var r = db.Rolls.Find(id);
                    return View(r);
                }
            }
            return RedirectToAction("Index", "Home");
        } 

        [HttpPost]
        public ActionResult Edit(Roll r)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }

            // Unlike Create, a missing name is only recorded here. The ModelState.IsValid check
            // below then blocks the save, together with any binding errors.
            if (r.RollName == null)
            {
                ModelState.AddModelError("Error", "Roll name must be required!");
            }

            if (ModelState.IsValid)
            {
                // Marks the detached posted roll as Modified, so every mapped column of the row
                // with its RollID is overwritten with the posted values.
                db.Entry(r).State = System.Data.Entity.EntityState.Modified;

                // save
                db.SaveChanges();

                return RedirectToAction("Index");
            }


            return View(r);
        }

        /// <summary>
        /// Deletes on a GET request. An unknown id returns 404 instead of redirecting.
        /// </summary>
        public ActionResult Delete(int id)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }
            var r = db.Rolls.Find(id);
            if (r == null)
            {
                return HttpNotFound();
            }
            db.Rolls.Remove(r);

            db.SaveChanges();
            return RedirectToAction("Index");
        }

	}
}
