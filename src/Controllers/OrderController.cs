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
            return selectStatus.OrderBy(author => author.StatusOrderID)
                .Select(
                    status =>
                    new SelectListItem()
                    {
                        Selected = status.StatusOrderID.Equals(id),
                        Value = status.StatusOrderID.ToString(),
                        Text = status.StatusOrderName
                    });

        }
        AdminOrderModel odm = new AdminOrderModel();

         BookStoreModel db = new BookStoreModel();
       SessionManagement ss = new SessionManagement();

        public ActionResult Index()
        {
            if (ss.UserLogin != null)
            {
                if (ss.UserLogin.RollID == 3)
                {
                    var item = (from a in db.Orders select a).ToList();
                    odm.OrdComplex = new List<BookStore2.Models.ViewModel.OrderComplex>();
                    foreach (var items in item)
                    {
                        var ordercomplex = new OrderComplex();
                        ordercomplex.Order = items;
                        ordercomplex.SlOrderStatus = this.GetStatusOrder(items.StatusOrderID.Value);

                        odm.OrdComplex.Add(ordercomplex);
                    }
                    return View(odm);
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

            string ordSlt = cl["item.Order.ShipDateOrder"];
            string ordst = cl["item.Order.StatusOrderID"];
            string ordid = cl["item.Order.OrderID"];

            var order = db.Orders;
            foreach (var item in order)
            {
                if (ordid == item.OrderID.ToString())
                {
                    item.StatusOrderID = Convert.ToInt32(ordst);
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
                    var item = new List<OrderDetail>();
                    var items = db.OrderDetails;
                    foreach (var a in items)
                    {
                        if (a.OrderID == id)
                        {
                            item.Add(a);
                        }
                    }
                    return View(item);
                }
            }
            return RedirectToAction("Index", "Home");
        }
	}
}
