/*
 * Lets a user whose session role is 3 list every order with a status drop-down, change one order's
 * status from a posted form, and view one order's detail lines; any other visitor is sent to
 * Home/Index. Index builds one OrderComplex per order and fills its SlOrderStatus through
 * GetStatusOrder, which preselects that order's current status. Edit reads the order and status
 * IDs from form keys named item.Order.*, so the posted field names must match how the view binds
 * the OrdComplex items. Each controller instance creates its own context, session helper and model
 * from field initializers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BookStore2.Models;
using System.Data.Entity;
using BookStore2.Models.ViewModel;
using BookStore2.Models.EntityModel;

namespace BookStore2.Controllers
{
    public class OrderController : Controller
    {
        // GET: /Order/

        public IEnumerable<SelectListItem> GetStatusOrder(int id)
        {
            IEnumerable<StatusOrder> selectStatus = (from a in db.StatusOrders select a).ToList();
            return selectStatus.OrderBy(status => status.StatusOrderID)
                .Select(
                    status =>
                    new SelectListItem()
                    {
                        Selected = status.StatusOrderID.Equals(id),
                        Value = status.StatusOrderID.ToString(),
                        Text = status.StatusOrderName
                    });

        }
        AdminOrderModel model = new AdminOrderModel();

         BookStoreModel db = new BookStoreModel();
       SessionManagement ss = new SessionManagement();

        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    var orders = (from a in db.Orders select a).ToList();
                    model.OrdComplex = new List<OrderComplex>();
                    foreach (var order in orders)
                    {
                        var ordercomplex = new OrderComplex();
                        ordercomplex.Order = order;
                        // Requires the order to have a StatusOrderID, because .Value throws
                        // InvalidOperationException when it is null.
                        ordercomplex.SlOrderStatus = this.GetStatusOrder(order.StatusOrderID.Value);

                        model.OrdComplex.Add(ordercomplex);
                    }
                    return View(model);
                }
            }
            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        public ActionResult Edit(FormCollection cl)
        {
            if (ss.UserLogin == null || ss.UserLogin.RollID != 3)
            {
                return RedirectToAction("Index", "Home");
            }

            string statusId = cl["item.Order.StatusOrderID"];
            string orderId = cl["item.Order.OrderID"];

            // Walks every order and compares IDs as text, so orderId must be the plain decimal
            // form of OrderID. If nothing matches, no entry is marked and SaveChanges writes
            // nothing.
            foreach (var item in db.Orders)
            {
                if (orderId == item.OrderID.ToString())
                {
                    item.StatusOrderID = Convert.ToInt32(statusId);
                    // Reaching status 4 also stamps ShipDateOrder with the current time.
                    if (item.StatusOrderID == 4)
                    {
                        item.ShipDateOrder = DateTime.Now.ToLocalTime();
                    }
                    db.Entry(item).State = System.Data.Entity.EntityState.Modified;
                }
            }

            db.SaveChanges();
            return RedirectToAction("Index");
        }

        public ActionResult Detail(int id)
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    var details = new List<OrderDetail>();
                    // Enumerates every OrderDetail and keeps the rows whose OrderID equals id. An
                    // unknown id yields an empty list rather than a not-found response.
                    foreach (var a in db.OrderDetails)
                    {
                        if (a.OrderID == id)
                        {
                            details.Add(a);
                        }
                    }
                    return View(details);
                }
            }
            return RedirectToAction("Index", "Home");
        }
	}
}
