/*
 * Serves Costing/Costing by rendering the default Index view without a model.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Costing.Controllers
{
    public class CostingController : Controller
    {
        // GET: Costing/Costing
        public ActionResult Index()
        {
            return View();
        }
    }
}
