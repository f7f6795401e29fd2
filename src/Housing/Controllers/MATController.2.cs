/*
 * Builds a JSON answer for one site, housing, gender and movement date. Three queries on the
 * housing views are loaded into memory: housings whose destination is this one, boarders of this
 * housing with status 0, and movements arriving on that date. The boarder rows and the status-2
 * movement rows are then merged into one list.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {
        /// <summary>
        /// UK_KEY filters nothing; it is only copied into each movement row that is returned.
        /// </summary>
        public ActionResult HSGMATDT01_SELECT_BRDR_MVMT(string UK_KEY, string SITE_ID, string HSG_ID, DateTime MVMT_DT, string GND)
        {
            try
            {
                // HSG_ID is matched against DEST_HSG_ID, so this finds rows that point into this
                // housing. There is no Distinct, so repeated destinations stay in the list.
                var MVMT_IN_BRDR_LIST = (from data in hsg_db.V_HSGMATDT01_BRDR_LIST
                                         where (data.SITE_ID == SITE_ID
                                         && HSG_ID == data.DEST_HSG_ID
                                         && data.GND == GND)
                                         select new { HSG_ID = data.DEST_HSG_ID }).ToList();

                DateTime MOVE_COUT_HSG_DT = MVMT_DT.AddDays(-1);

                // Takes boarders of this housing whose MVMT_DT is on or before the given date and
                // whose ACTV_ST is 0.
                var BRDR_LIST = (from data in hsg_db.V_HSGMATDT01_BRDR_LIST
                                 where (data.SITE_ID == SITE_ID
                                 && data.HSG_ID == HSG_ID
                                 && data.MVMT_DT <= MVMT_DT
                                 && data.ACTV_ST == 0
                                 && data.GND == GND)
                                 select new
                                 {
                                     BRDR_ID = data.BRDR_ID,
                                     ACTV_ST = data.ACTV_ST
                                 }).ToList();

                // DEST_HSG_DT must equal MVMT_DT exactly, including the time part. Rows with no
                // destination, or with status 5 or 1, are left out.
                var BRDR_MVMT_LIST = (from data in hsg_db.V_HSGMATDT01_BRDR_MVMT
                                      where (data.SITE_ID == SITE_ID
                                      && data.HSG_ID == HSG_ID
                                      && data.DEST_HSG_DT == MVMT_DT
                                      && data.GND == GND
                                      && data.DEST_HSG_ID != null
                                      && data.ACTV_ST != 5
                                      && data.ACTV_ST != 1)
                                      select new
                                      {
                                          UK_KEY = UK_KEY,
                                          GND = data.GND,
                                          SITE_ID = data.SITE_ID,
                                          HSG_ID = data.HSG_ID,
                                          BRDR_ID = data.BRDR_ID,
                                          DEST_HSG_ID = data.DEST_HSG_ID,
                                          DEST_HSG_DT = data.DEST_HSG_DT,
                                          NEW_ARRV_DT = data.NEW_ARRV_DT,
                                          ACTV_ST = data.ACTV_ST
                                      }).ToList();

                var ACTV_BRDR_LIST = (from brdr in BRDR_LIST
                                      select new { BRDR_ID = brdr.BRDR_ID, ACTV_ST = brdr.ACTV_ST }).ToList();

                // Only movements with status 2 join the merged list.
                var ACTV_BRDR_MVMT_LIST = (from mvmt in BRDR_MVMT_LIST
                                           where mvmt.ACTV_ST == 2
                                           select new { BRDR_ID = mvmt.BRDR_ID, ACTV_ST = mvmt.ACTV_ST }).ToList();

                // Union compares the anonymous rows by value. Two identical B1/0 rows become one,
                // but B1/0 and B1/2 both stay.
                var BRDR_COMBINED_LIST = ACTV_BRDR_LIST.Union(ACTV_BRDR_MVMT_LIST).ToList();

                // AllowGet lets a GET request receive this JSON.
                return Json(new { MVMT_IN_BRDR_LIST, BRDR_COMBINED_LIST, BRDR_MVMT_LIST }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Rethrows the exception with its original stack trace.
                throw;
            }
        }
    }
}
