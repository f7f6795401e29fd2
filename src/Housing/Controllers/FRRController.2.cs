/*
 * Answers a request for one housing unit, site, gender and date with JSON built from three
 * database view queries: the boarders whose destination is this unit, the boarders currently here
 * merged with arrivals in status 2, and the movement rows arriving on that exact date. Each query
 * runs at once through ToList, and the merge happens in memory.
 */
using System.Linq;
using System.Web.Mvc;
using System;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.App_Start;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        public ActionResult HSGFRRDT01_SELECT_BRDR_MVMT(
            string UK_KEY, 
            string SITE_ID,
            string HSG_ID, 
            DateTime MVMT_DT,
            string GND)
        {
            try
            {
                // Each matching row yields the same destination id, so the list holds one
                // identical entry per matching row, not a distinct set.
                var GND_BRDR = hsg_db.V_HSGFRRDT01_BRDR_LIST
                    .Where(data => data.SITE_ID == SITE_ID)
                    .Where(data => HSG_ID == data.DEST_HSG_ID)
                    .Where(data => GND == data.GND)
                    .Select(data => new
                    {
                        HSG_ID = data.DEST_HSG_ID
                    })
                    .ToList()
                ;
                var MVMT_DT_PREV = MVMT_DT.AddDays(-1);
                // Boarders in this unit whose movement date is on or before MVMT_DT and whose
                // ACTV_ST is 0.
                var HSG_BRDR = hsg_db.V_HSGFRRDT01_BRDR_LIST
                    .Where(data => data.SITE_ID == SITE_ID)
                    .Where(data => HSG_ID == data.HSG_ID)
                    .Where(data => data.MVMT_DT <= MVMT_DT)
                    .Where(data => data.ACTV_ST == 0)
                    .Where(data => GND == data.GND)
                    .Select(data => new
                    {
                        data.BRDR_ID,
                        data.ACTV_ST,
                    })
                    .ToList()
                ;

                // DEST_HSG_DT must equal MVMT_DT exactly, time of day included; UK_KEY is copied
                // into every row unchanged.
                var NEW_ARRV = hsg_db.V_HSGFRRDT01_BRDR_MVMT
                    .Where(data => data.SITE_ID == SITE_ID)
                    .Where(data => data.HSG_ID == HSG_ID)
                    .Where(data => data.DEST_HSG_DT == MVMT_DT)
                    .Where(data => data.GND == GND)
                    .Where(data => data.DEST_HSG_ID != null)
                    .Where(data => data.ACTV_ST != 5 && data.ACTV_ST != 1)
                    .Select(data => new
                    {
                        UK_KEY,
                        data.GND,
                        data.SITE_ID,
                        data.HSG_ID,
                        data.BRDR_ID,
                        data.DEST_HSG_ID,
                        data.DEST_HSG_DT,
                        data.NEW_ARRV_DT,
                        data.ACTV_ST,
                    })
                    .ToList()
                ;

                var CR = HSG_BRDR
                    .Select(brdr => new
                    {
                        brdr.BRDR_ID,
                        brdr.ACTV_ST
                    })
                    .ToList()
                ;

                var NEW_CR = NEW_ARRV.Where(mvmt => mvmt.ACTV_ST == 2).Select(mvmt => new { mvmt.BRDR_ID, mvmt.ACTV_ST }).ToList();
                // Union compares anonymous objects by value, so a boarder listed with ACTV_ST 0
                // and again with 2 appears twice, while exact duplicates collapse to one.
                var MERGER = CR.Union(NEW_CR).ToList();

                return Json(new { GND_BRDR, MERGER, NEW_ARRV }, JsonRequestBehavior.AllowGet);
            } catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
