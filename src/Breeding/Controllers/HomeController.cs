/*
 * Serves the Breeding home page by rendering the default Index view without a model.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Breeding.Controllers
{
    public class HomeController : Controller
    {
        // GET: Breeding/Home
        public ActionResult Index()
        {
            return View();
        }
    }
}
