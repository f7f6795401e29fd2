/*
 * Returns the area's default view without a model or data.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Depreciation.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
