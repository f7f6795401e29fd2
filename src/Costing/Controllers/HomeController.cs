/*
 * Serves the Costing home page by rendering the default Index view without a model.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Costing.Controllers
{
    public class HomeController : Controller
    {
        // GET: Costing/Home
        public ActionResult Index()
        {
            return View();
        }
    }
}
