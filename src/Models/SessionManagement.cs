/*
 * Keeps the logged-in user and the current cart of order lines in the ASP.NET session under fixed
 * keys, so any request can read, replace or clear them. Instances hold no state of their own and
 * go through HttpContext.Current, so they work only while a request is being handled.
 */
using BookStore2.Models.EntityModel;
using System.Collections.Generic;
using System.Web;

namespace BookStore2.Models
{
    public class SessionManagement
    {
		#region get/set
        /// <summary>
        /// declare get/set UserLogin
        /// </summary>
        public User UserLogin
        {
            // Gives null when nobody has logged in, because the key is then absent.
            get { return (User)HttpContext.Current.Session["UserLogin"]; }
            set { HttpContext.Current.Session["UserLogin"] = value; }
        }
        /// <summary>
        /// declare get/set ListOrder
        /// </summary>
        public List<OrderDetail> ListOrder
        {
            get
            {
                return (List<OrderDetail>)HttpContext.Current.Session["ListOrder"];
            }
            set { HttpContext.Current.Session["ListOrder"] = value; }
        }
        #endregion
        /// <summary>
        /// method remove UserLogin
        /// </summary>
        public void RemoveUserLogin()
        {
            HttpContext.Current.Session.Remove("UserLogin");
        }
        /// <summary>
        /// method remove ListOrder
        /// </summary>
        public void RemoveOrder()
        {
            HttpContext.Current.Session.Remove("ListOrder");
        }


    }
}
