using System.Web.Mvc;

namespace WelnoMex.Controllers
{
    /// <summary>
    /// Main start page: links each area's start page.
    /// </summary>
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
