/*
 * Shows a not-found page with the requested path and query string as its model.
 */
using System.Web;
using System.Web.Mvc;

namespace BookStore2.Controllers
{
    public class ErrorsController : Controller
    {
        // GET: Errors/NotFound
        public ActionResult NotFound()
        {
            var originalUrl = Request.Url.PathAndQuery;

            // Naming the model argument picks the View(object) overload; a bare string would be
            // read as a view name.
            return View(model: originalUrl);
        }
    }
}
