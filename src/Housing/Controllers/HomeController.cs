/*
 * Computes two housing totals for the landing page and passes them to the view through ViewBag.
 * For each site it sums the rows dated on that site's latest transaction date, then adds the
 * per-site sums together. One database context serves the controller's lifetime and is released on
 * dispose.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    [SessionTimeout]
    public class HomeController : Controller
    {
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        public ActionResult Index()
        {
            // Example: site A's latest-date rows hold 3 and 4, and site B's one such row holds 5,
            // giving 7 + 5 = 12. Rows tied on the latest date all count. ToList runs the grouping
            // query, and the final Sum adds the per-site sums in memory.
            ViewBag.RPL_NET_QTY = hsg_db.TXN_HSG_RPLCMT
                                        .GroupBy(r => r.SITE_ID)
                                        .Select(g => new { Id = g.Key, SumNetQty = g.Where(r => r.TXN_DT == g.Max(x => x.TXN_DT)).Sum(r => r.NET_QTY) })
                                        .ToList().Select(s => s.SumNetQty).Sum();

            ViewBag.NRS_NET_QTY = hsg_db.TXN_HSG_NRSRY
                                        .GroupBy(r => r.SITE_ID)
                                        .Select(g => new { Id = g.Key, SumNetQty = g.Where(r => r.TXN_DT == g.Max(x => x.TXN_DT)).Sum(r => r.NET_AMT) })
                                        .ToList().Select(s => s.SumNetQty).Sum();
            return View();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // This disposes the context, so no query can run after the controller is disposed.
                hsg_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
