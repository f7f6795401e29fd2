/*
 * Returns, as JSON, the BRDR_ID values that apply to one site, housing unit, gender and lost date,
 * together with the BRDR_LOST rows already recorded for that exact date. The action runs two
 * separate queries through hsg_db, one on the BRDR_LIST view and one on the BRDR_LOST view. It
 * then merges their BRDR_ID columns into one list without duplicates. Both results are
 * materialised with ToList before merging, so the union runs in memory rather than in the
 * database.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Util;


namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        /// <summary>
        /// UK_KEY takes no part in filtering; it is copied into every returned lost row so the
        /// caller can match the response to its request.
        /// </summary>
        public ActionResult HSGFRRDT01_SELECT_BRDRLOST(string UK_KEY, string SITE_ID, string HSG_ID, DateTime LOST_DT, string GND)
        {
            try
            {
                DateTime year_frr = LOST_DT.AddDays(-1);
                // Candidate rows must be dated at or before LOST_DT and have ACTV_ST equal to 0.
                // The comparison is inclusive, so a movement dated on LOST_DT itself still counts.
                // Only BRDR_ID is kept.
                var ls_brdr_brdrlost = hsg_db.V_HSGFRRDT01_BRDR_LIST.Where(data => data.SITE_ID == SITE_ID)
                                                                    .Where(data => HSG_ID == data.HSG_ID)
                                                                    .Where(data => data.MVMT_DT <= LOST_DT)
                                                                    .Where(data => GND == data.GND)
                                                                    .Where(data => data.ACTV_ST == 0)
                                                                    .Select(data => new { BRDR_ID = data.BRDR_ID })
                                                                    .ToList();

                // Unlike the range above, lost records must match LOST_DT exactly, so any time
                // part has to equal the stored value.
                var ls_brdrlost = hsg_db.V_HSGFRRDT01_BRDR_LOST.Where(data => data.SITE_ID == SITE_ID)
                                                               .Where(data => HSG_ID == data.HSG_ID)
                                                               .Where(data => LOST_DT == data.LOST_DT)
                                                               .Where(data => GND == data.GND)
                                                               .Select(data => new {
                                                                                    UK_KEY = UK_KEY,
                                                                                    BRDR_LOST_SK = data.BRDR_LOST_SK,
                                                                                    USR_ID = data.USR_ID,
                                                                                    SITE_ID = data.SITE_ID,
                                                                                    HSG_ID  = data.HSG_ID,
                                                                                    GND = data.GND,
                                                                                    RCRD_DT = data.RCRD_DT,
                                                                                    LOST_DT = data.LOST_DT,
                                                                                    BRDR_ID = data.BRDR_ID,
                                                                                    LOST_TP = data.LOST_TP,
                                                                                    CAUS_1 = data.CAUS_1,
                                                                                    CAUS_2 = data.CAUS_2,
                                                                                    CAUS_3 = data.CAUS_3,
                                                                                   })
                                                               .ToList();

                // Both lists are cut down to the same anonymous shape with a single BRDR_ID
                // property so that Union can compare them. Anonymous types compare by property
                // values, so equal IDs count as one entry.
                var get_brdrs = ls_brdr_brdrlost.Select(brdr => new { BRDR_ID = brdr.BRDR_ID}).ToList();
                var get_brdrlost = ls_brdrlost.Select(lost => new { BRDR_ID = lost.BRDR_ID }).ToList();
                // Union keeps first-seen order and drops repeats, including repeats within one
                // list. With list IDs A, B and lost IDs B, C, the result is A, B, C. If either
                // query is empty, the result is just the other side's distinct IDs.
                var get_union = get_brdrs.Union(get_brdrlost).ToList();

                var Data = new
                {
                    get_new_data = get_union,
                    get_brdr_lost = ls_brdrlost
                };

                // AllowGet is needed because no attribute limits this action to POST; without it
                // MVC refuses to return JSON to a GET request.
                return Json(Data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack trace intact, so
                // failures reach the caller unchanged.
                throw;
            }
        }
    }
}
