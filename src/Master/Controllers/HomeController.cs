/*
 * Renders the default view of the Master area with no model or data.
 */
using WelnoMex.Areas.Master.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Master.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
