/*
 * Serves one page of daily per-HSG_ID records: a view action fills lookup lists, GET actions
 * return grid rows and per-row detail as JSON, POST actions write TXN_HSG_RPLCMT quantity rows and
 * HSG_TEMP_HMD readings through hsg_db and BRDR_MVMT and BRDR_LOST rows through tfr_db, and four
 * check actions return a JSON boolean telling the client whether a later-dated record blocks an
 * add or a revert. All actions share the three entity contexts held in fields, which live as long
 * as the controller and are disposed in Dispose. Posted quantity columns are stored as given
 * rather than incremented, except in the revert blocks, which step them by one per undone row.
 * Most loops call SaveChanges after each entity, while the revert blocks save hsg_db first and
 * tfr_db second once their loop ends.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    /// <summary>
    /// SessionTimeoutAttribute's static SITE_ID_ACCESS collection is the site list that the view,
    /// HSGRPLDT01_SELECT and HSGRPLDT01_INSERT filter by; the other actions do not consult it.
    /// </summary>
    [SessionTimeout]
    public class RPLController : Controller
    {
        /// <summary>
        /// One context per database, created with each controller instance and shared by every
        /// action; changes tracked on one context are written only by that context's own
        /// SaveChanges, which is why the write actions save hsg_db and tfr_db separately.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();

        /// <summary>
        /// Renders the page with the last search echoed back through ViewBag so the form can
        /// redisplay it; on first load the arrays and the date may all be null.
        /// </summary>
        public ActionResult HSGRPLDT01(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            // With no date posted, the default is DateTime.Now minus one day, which keeps the
            // current clock time rather than midnight.
            ViewBag.searchDate = (searchDate != null) ? searchDate : DateTime.Now.AddDays(-1);
            // Only sites listed in SITE_ID_ACCESS reach the site picker; MAS_HSG is limited to
            // HSG_TP_CODE "R" but is not filtered by site here, and MAS_COMPANY is loaded whole.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "R").ToList();
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            return View();
        }

        /// <summary>
        /// Feeds the grid by calling the GET_HSG_RPL database function with its filters flattened
        /// to strings, then drops any returned row whose SITE_ID is outside SITE_ID_ACCESS, so
        /// asking for a site outside that list still yields no rows for it.
        /// </summary>
        public ActionResult HSGRPLDT01_SELECT(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {
            try
            {
                // An absent filter is passed to the function as an empty string rather than null.
                string searchSiteId2 = "";
                string searchHousingId2 = "";
                string searchDate2 = "";
                if (searchSiteId != null)
                {
                    // Multiple selections become one comma-joined string, e.g. { "A", "B" }
                    // becomes "A,B"; a single selection has no comma.
                    searchSiteId2 = string.Join(",", searchSiteId);
                }
                if (searchHousingId != null)
                {
                    searchHousingId2 = string.Join(",", searchHousingId);
                }
                // Nullable<DateTime>.ToString() returns an empty string when no value is set, so
                // this test acts as a HasValue check; a set date is sent as yyyy-MM-dd with its
                // time dropped.
                if (!string.IsNullOrEmpty(searchDate.ToString()))
                {
                    searchDate2 = string.Format("{0:yyyy-MM-dd}", searchDate);
                }
                List<GET_HSG_RPL_Result> data = hsg_db.GET_HSG_RPL(searchSiteId2, searchHousingId2, searchDate2).Where(b => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(b.SITE_ID)).ToList();
                // Wrapped as { data } so the client reads the rows from a data property; AllowGet
                // is required for MVC to return JSON to a GET request.
                return Json(new { data }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace intact; every action here
                // uses this same catch-and-rethrow pattern.
                throw;
            }
        }

        /// <summary>
        /// Loads the detail for one grid row: which BRDR_LIST rows already target this HSG_ID,
        /// which BRDR_IDs are open to move on MVMT_DT, and which moves were already recorded that
        /// day. UK_KEY is not used to filter; it is copied into each brdr_info element so the
        /// client can match the reply to the row it asked about.
        /// </summary>
        public ActionResult HSGRPLDT01_SELECT_BRDR_MVMT(
            string UK_KEY,
            string SITE_ID,
            string HSG_ID,
            DateTime MVMT_DT,
            string GND,
            DateTime? NEW_DT
        )
        {
            var search = new
            {
                SITE_ID = SITE_ID,
                HSG_ID = HSG_ID,
                GND = GND,
                NEW_DT = NEW_DT,
                MVMT_DT = MVMT_DT,
                UK_KEY = UK_KEY,
            };
            try
            {
                // brdr holds every BRDR_LIST row at this site and GND whose DEST_HSG_ID is this
                // HSG_ID, on any date; each element's HSG_ID therefore equals the requested
                // HSG_ID, so the list carries a match count rather than distinct values.
                var brdr = (from data in hsg_db.V_HSGRPLDT01_BRDR_LIST
                            where data.SITE_ID == search.SITE_ID && search.HSG_ID == data.DEST_HSG_ID && search.GND == data.GND
                            select new
                            {
                                HSG_ID = data.DEST_HSG_ID
                            }).ToList();

                // mvmt holds the candidates for a move: rows at this HSG_ID with the same
                // NEW_ARRV_DT and GND in ACTV_ST 0 whose MVMT_DT is on or before the requested
                // day; a row dated after MVMT_DT is excluded even in ACTV_ST 0.
                var mvmt = (from data in hsg_db.V_HSGRPLDT01_BRDR_LIST
                            where data.SITE_ID == search.SITE_ID && search.HSG_ID == data.HSG_ID && search.NEW_DT == data.NEW_ARRV_DT
                            && data.MVMT_DT <= search.MVMT_DT && data.ACTV_ST == 0
                            && search.GND == data.GND
                            select new
                            {
                                BRDR_ID = data.BRDR_ID,
                                ACTV_ST = data.ACTV_ST
                            }).ToList();

                // brdr_info holds rows from the BRDR_MVMT view sent from this HSG_ID with
                // DEST_HSG_DT equal to MVMT_DT, skipping rows whose DEST_HSG_ID is null.
                var brdr_info = (from data in hsg_db.V_HSGRPLDT01_BRDR_MVMT
                                 where data.SITE_ID == search.SITE_ID && data.HSG_ID == search.HSG_ID && data.NEW_ARRV_DT == search.NEW_DT
                                 && data.DEST_HSG_DT == search.MVMT_DT && data.GND == search.GND && data.DEST_HSG_ID != null
                                 select new
                                 {
                                     UK_KEY = search.UK_KEY,
                                     GND = data.GND,
                                     SITE_ID = data.SITE_ID,
                                     HSG_ID = data.HSG_ID,
                                     BRDR_ID = data.BRDR_ID,
                                     DEST_HSG_ID = data.DEST_HSG_ID,
                                     DEST_HSG_DT = data.DEST_HSG_DT,
                                     NEW_ARRV_DT = data.NEW_ARRV_DT,
                                     ACTV_ST = data.ACTV_ST
                                 }).ToList();

                // data4 merges the ACTV_ST 0 candidates with the ACTV_ST 2 moves. Both projections
                // are the same anonymous type, so Union compares BRDR_ID and ACTV_ST together:
                // {B1,0},{B1,0},{B2,0} from mvmt and {B3,2} from brdr_info give
                // {B1,0},{B2,0},{B3,2}, and a BRDR_ID present with both 0 and 2 appears twice.
                var data2 = mvmt.Select(m => new { BRDR_ID = m.BRDR_ID, ACTV_ST = m.ACTV_ST }).ToList();
                var data3 = brdr_info.Where(m => m.ACTV_ST == 2).Select(m => new { BRDR_ID = m.BRDR_ID, ACTV_ST = m.ACTV_ST }).ToList();
                var data4 = data2.Union(data3).ToList();

                return Json(new { brdr, data4, brdr_info }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the detail for one grid row's loss entry: the rows that could be recorded as lost
        /// on LOST_DT and the BRDR_LOST rows already recorded for that exact date, with UK_KEY
        /// echoed on each lost element so the client can match the reply.
        /// </summary>
        public ActionResult HSGRPLDT01_SELECT_BRDRLOST(
            string UK_KEY,
            string SITE_ID,
            string HSG_ID,
            DateTime LOST_DT,
            string GND,
            DateTime? NEW_DT
        )
        {
            var search = new
            {
                SITE_ID = SITE_ID,
                HSG_ID = HSG_ID,
                NEW_DT = NEW_DT,
                LOST_DT = LOST_DT,
                GND = GND,
                UK_KEY = UK_KEY,
            };
            try
            {
                // mvmt holds rows at this HSG_ID in ACTV_ST 0 with the same NEW_ARRV_DT and GND
                // and a MVMT_DT on or before LOST_DT.
                var mvmt = (from data in hsg_db.V_HSGRPLDT01_BRDR_LIST
                            where data.SITE_ID == search.SITE_ID && search.HSG_ID == data.HSG_ID && search.NEW_DT == data.NEW_ARRV_DT
                            && data.MVMT_DT <= search.LOST_DT && search.GND == data.GND && data.ACTV_ST == 0
                            select new
                            {
                                BRDR_ID = data.BRDR_ID
                            }).ToList();

                // lost holds BRDR_LOST view rows with LOST_DT equal to the requested day, matched
                // on SITE_ID, HSG_ID and GND; unlike mvmt, this query has no NEW_ARRV_DT
                // condition.
                var lost = (from data in hsg_db.V_HSGRPLDT01_BRDR_LOST
                            where data.SITE_ID == search.SITE_ID && search.HSG_ID == data.HSG_ID
                            && search.LOST_DT == data.LOST_DT && search.GND == data.GND
                            select new
                            {
                                UK_KEY = search.UK_KEY,
                                BRDR_LOST_SK = data.BRDR_LOST_SK,
                                USR_ID = data.USR_ID,
                                SITE_ID = data.SITE_ID,
                                HSG_ID = data.HSG_ID,
                                GND = data.GND,
                                RCRD_DT = data.RCRD_DT,
                                LOST_DT = data.LOST_DT,
                                BRDR_ID = data.BRDR_ID,
                                LOST_TP = data.LOST_TP,
                                CAUS_1 = data.CAUS_1,
                                CAUS_2 = data.CAUS_2,
                                CAUS_3 = data.CAUS_3
                            }).ToList();

                // Here the union key is BRDR_ID alone, so an id in both lists appears once: mvmt
                // {B1},{B2} and lost {B2},{B5} give {B1},{B2},{B5}.
                var data2 = mvmt.Select(brdr => new { BRDR_ID = brdr.BRDR_ID }).ToList();
                var data3 = lost.Select(item => new { BRDR_ID = item.BRDR_ID }).ToList();
                var data4 = data2.Union(data3).ToList();
                return Json(new { data4, lost }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Lists sale-detail rows that can be received into the HSG_ID being edited. CO_ID, SITE_ID
        /// and SALE_DT narrow the SQL over V_HSGRPLDT01_RECIVE; the *_RC arguments and TXN_DT then
        /// pick, in memory, rows already tied to that target or rows with no NEW_ARRV_DT yet.
        /// </summary>
        [HttpPost]
        public ActionResult HSGRPLDT01_RECIVE(
            string CO_ID,
            string SITE_ID,
            DateTime? SALE_DT,
            string SITE_ID_RC,
            string HSG_ID_RC,
            DateTime NEW_ARRV_DT_RC,
            string GND_RC,
            DateTime TXN_DT
        )
        {
            try
            {
                // WHERE 1=1 lets every optional condition begin with AND, whether or not an
                // earlier condition was added.
                var query = "SELECT * FROM V_HSGRPLDT01_RECIVE WHERE 1=1";
                var parameters = new List<object>();
                if (!string.IsNullOrEmpty(CO_ID))
                {
                    // The placeholder number is the parameter count before the Add, so indexes
                    // stay contiguous: with CO_ID and SITE_ID both given the text ends in CO_ID =
                    // {0} AND SITE_ID = {1}; with only SITE_ID it is SITE_ID = {0}.
                    query += " AND CO_ID = {" + parameters.Count + "}";
                    parameters.Add(CO_ID);
                }
                if (!string.IsNullOrEmpty(SITE_ID))
                {
                    query += " AND SITE_ID = {" + parameters.Count + "}";
                    parameters.Add(SITE_ID);
                }
                // SALE_DT is written into the SQL text as a quoted yyyy-MM-dd literal rather than
                // passed as a parameter; a null SALE_DT gives an empty ToString() and adds no date
                // condition.
                if (!string.IsNullOrEmpty(SALE_DT.ToString()))
                {
                    query += " AND SALE_DT = '" + string.Format("{0:yyyy-MM-dd}", SALE_DT) + "' ";
                }
                // SqlQuery returns a DbSqlQuery, which is enumerable but not queryable, so the
                // Where and Select below run in memory over every row the SQL returns.
                var log = hsg_db.V_HSGRPLDT01_RECIVE.SqlQuery(query, parameters.ToArray());
                // A row passes when its BUY_SITE_ID, BUY_HSG_ID, NEW_ARRV_DT, GND and MVMT_DT all
                // match the target and TXN_DT, or when it has no NEW_ARRV_DT and the same GND.
                // UK_KEY joins CO_ID, SITE_ID, AVY_SALE_DTL_SK and SALE_DOC_ID with no separator,
                // e.g. "C1", "S1", 12 and "D9" give "C1S112D9". ARRV_DT_YN is "N" when NEW_ARRV_DT
                // is null and "Y" otherwise.
                var data = log.Where(data => (data.BUY_SITE_ID == SITE_ID_RC && data.BUY_HSG_ID == HSG_ID_RC && data.NEW_ARRV_DT == NEW_ARRV_DT_RC && data.GND == GND_RC && data.MVMT_DT == TXN_DT)
                                  || (data.NEW_ARRV_DT == null && data.GND == GND_RC)).Select(data => new
                                  {
                                      UK_KEY = data.CO_ID + data.SITE_ID + data.AVY_SALE_DTL_SK.ToString() + data.SALE_DOC_ID,
                                      CO_ID = data.CO_ID,
                                      SITE_ID = data.SITE_ID,
                                      AVY_SALE_DTL_SK = data.AVY_SALE_DTL_SK,
                                      SALE_DOC_ID = data.SALE_DOC_ID,
                                      SEQ = data.SEQ,
                                      BRDR_F = data.BRDR_F,
                                      GND = data.GND,
                                      BRDR_ID = data.BRDR_ID,
                                      PD_AMT = data.PD_AMT,
                                      PD_WGHT = data.PD_WGHT,
                                      PD_WGHT_AV = data.PD_WGHT_AV,
                                      HSG_ID = data.HSG_ID,
                                      ARRV_DT_YN = (data.NEW_ARRV_DT == null) ? "N" : "Y",
                                  }).ToList();
                return new JsonResult() { Data = data, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Saves the grid by upserting one TXN_HSG_RPLCMT row and one HSG_TEMP_HMD reading per
        /// posted item, each only for sites in SITE_ID_ACCESS; items for other sites are skipped
        /// without an error.
        /// </summary>
        [HttpPost]
        public ActionResult HSGRPLDT01_INSERT(List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT, List<HSG_TEMP_HMD> HSG_TEMP_HMD)
        {
            try
            {
                if (TXN_HSG_RPLCMT != null)
                {
                    foreach (var item in TXN_HSG_RPLCMT.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        // Only positive NET_QTY is written; an item with zero or negative NET_QTY
                        // leaves any stored row for that key untouched.
                        if (item.NET_QTY > 0)
                        {
                            // Quantity rows are keyed by SITE_ID, HSG_ID, GND, TXN_DT and
                            // NEW_ARRV_DT; FirstOrDefault means only the first stored match is
                            // updated if several exist.
                            var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                            if (chk == null)
                            {
                                // A new row gets USR_ID and UDT_USR_ID fixed at 1 and RCRD_DT and
                                // UDT_DT set to now; of the quantity columns only NET_QTY is set
                                // here.
                                TXN_HSG_RPLCMT chk2 = new TXN_HSG_RPLCMT();
                                chk2.USR_ID = 1;
                                chk2.SITE_ID = item.SITE_ID;
                                chk2.HSG_ID = item.HSG_ID;
                                chk2.TXN_DT = item.TXN_DT;
                                chk2.RCRD_DT = DateTime.Now;
                                chk2.GND = item.GND;
                                chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk2.NET_QTY = item.NET_QTY;
                                chk2.UDT_USR_ID = 1;
                                chk2.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                // The update keeps the stored RCRD_DT, GND and NEW_ARRV_DT and
                                // replaces NET_QTY with the posted value rather than adding to it.
                                chk.USR_ID = 1;
                                chk.SITE_ID = item.SITE_ID;
                                chk.HSG_ID = item.HSG_ID;
                                chk.TXN_DT = item.TXN_DT;
                                chk.NET_QTY = item.NET_QTY;
                                chk.UDT_USR_ID = 1;
                                chk.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }

                // A null reading list is treated as empty. Readings are keyed by SITE_ID, HSG_ID
                // and TXN_DT only, giving one reading per HSG_ID per day.
                foreach (var item in (HSG_TEMP_HMD ?? new List<HSG_TEMP_HMD>()).Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                {
                    var chk1 = hsg_db.HSG_TEMP_HMD.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                    if (chk1 == null)
                    {
                        HSG_TEMP_HMD chk2 = new HSG_TEMP_HMD();
                        chk2.SITE_ID = item.SITE_ID;
                        chk2.HSG_ID = item.HSG_ID;
                        chk2.TXN_DT = item.TXN_DT;
                        chk2.RCRD_DT = DateTime.Now;
                        chk2.TEMP_MNNG = item.TEMP_MNNG;
                        chk2.TEMP_EVNNG = item.TEMP_EVNNG;
                        chk2.TEMP_AVG = item.TEMP_AVG;
                        chk2.HMD_MNNG = item.HMD_MNNG;
                        chk2.HMD_EVNNG = item.HMD_EVNNG;
                        chk2.HMD_AVG = item.HMD_AVG;
                        hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else if (chk1 != null)
                    {
                        // Unlike the quantity update above, this update overwrites RCRD_DT with
                        // the current time along with all six reading fields.
                        chk1.SITE_ID = item.SITE_ID;
                        chk1.HSG_ID = item.HSG_ID;
                        chk1.TXN_DT = item.TXN_DT;
                        chk1.RCRD_DT = DateTime.Now;
                        chk1.TEMP_MNNG = item.TEMP_MNNG;
                        chk1.TEMP_EVNNG = item.TEMP_EVNNG;
                        chk1.TEMP_AVG = item.TEMP_AVG;
                        chk1.HMD_MNNG = item.HMD_MNNG;
                        chk1.HMD_EVNNG = item.HMD_EVNNG;
                        chk1.HMD_AVG = item.HMD_AVG;
                        hsg_db.Entry(chk1).State = System.Data.Entity.EntityState.Modified;
                        hsg_db.SaveChanges();
                    }
                }

                // The empty JSON string is the whole success reply; a failure reaches the client
                // only as the rethrown exception.
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Records, edits or removes moves of BRDR_IDs from HSG_ID to DEST_HSG_ID for one MVMT_DT.
        /// BRDR_MVMT_DEL names the batch already on file, and whether a BRDR_MVMT list is posted
        /// alongside it picks between a partial revert and a full revert. The new moves are then
        /// written, and the posted TXN_HSG_RPLCMT_REDUCE and TXN_HSG_RPLCMT_INCREASE totals are
        /// stored as given.
        /// </summary>
        [HttpPost]
        public ActionResult HSGRPLDT01_MVMT_INSERT(
            List<BRDR_MVMT> BRDR_MVMT,
            List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT_INCREASE,
            List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT_REDUCE,
            BRDR_MVMT BRDR_MVMT_DEL
        )
        {
            try
            {

                // ORIGIN_BRDR_MVMT is the first ACTV_ST 2 row sent from the batch's HSG_ID with
                // DEST_HSG_DT equal to the batch's MVMT_DT; its DEST_HSG_ID tells the revert steps
                // which destination HSG_ID to search. Without BRDR_MVMT_DEL, or when no such row
                // exists, neither revert branch runs.
                var ORIGIN_BRDR_MVMT = BRDR_MVMT_DEL == null ? null : tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && s.HSG_ID == BRDR_MVMT_DEL.HSG_ID && s.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT
                 && s.NEW_ARRV_DT == BRDR_MVMT_DEL.NEW_ARRV_DT && s.ACTV_ST == 2).FirstOrDefault();

                // Partial revert: a destination row for that day whose BRDR_ID is absent from the
                // posted list is undone, while BRDR_IDs still listed are left to the write loop
                // below.
                if (BRDR_MVMT != null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    var arrv = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && s.HSG_ID == ORIGIN_BRDR_MVMT.DEST_HSG_ID
                     && s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT && s.NEW_ARRV_DT == BRDR_MVMT_DEL.NEW_ARRV_DT && s.ACTV_ST == 0).ToList();
                    // revert_arrv holds destination rows whose BRDR_ID no longer appears in the
                    // posted list; e.g. B1, B2 and B3 on file with B1 and B3 posted leaves B2 to
                    // undo.
                    var revert_arrv = arrv.Where(a => !BRDR_MVMT.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();

                    if (revert_arrv.Count() > 0)
                    {
                        foreach (var item in revert_arrv)
                        {
                            if (item.ACTV_ST == 0)
                            {
                                // The source row is the ACTV_ST 2 row pointing at this destination
                                // HSG_ID and day for the same BRDR_ID; that BRDR_ID's MAS_BRDR_ALL
                                // record supplies the GND that keys the quantity rows.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.DEST_HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.DEST_HSG_DT == item.MVMT_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT && s.ACTV_ST == 2).FirstOrDefault();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                // Each undone BRDR_ID moves one unit back: the destination
                                // quantity row for that day loses one RCV_QTY and one NET_QTY, and
                                // the source row loses one TFR_QTY and gains one NET_QTY. E.g.
                                // destination RCV_QTY 5 and NET_QTY 20 become 4 and 19; source
                                // TFR_QTY 5 and NET_QTY 10 become 4 and 11. If no quantity row
                                // matches, that step is skipped.
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.RCV_QTY -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY -= 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }

                                var REVERT_TXN_HSG_RPLCMT2 = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT2 != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT2.TFR_QTY -= 1;
                                    REVERT_TXN_HSG_RPLCMT2.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT2).State = System.Data.Entity.EntityState.Modified;
                                }

                                // One destination quantity row dated after the move also loses one
                                // NET_QTY, so the change is carried forward by a single row only.
                                var FOREWARD_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();
                                if (FOREWARD_TXN_HSG_RPLCMT != null)
                                {
                                    FOREWARD_TXN_HSG_RPLCMT.NET_QTY -= 1;
                                    hsg_db.Entry(FOREWARD_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;

                                }
                                // The source row returns to ACTV_ST 0 with both DEST fields
                                // cleared and the destination row is deleted, which makes the
                                // BRDR_ID available again at the source.
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;

                                tfr_db.Entry(REVERT_BRDR_MVMT).State = System.Data.Entity.EntityState.Modified;
                            }
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        // Every count and status change from this loop is stored here, hsg_db
                        // first and tfr_db second; nothing in the loop saves on its own.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }

                }
                else if (BRDR_MVMT == null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    // Full revert, used when no BRDR_MVMT list is posted: destination rows dated
                    // on MVMT_DT or the following day with ACTV_ST 0 or 1 are all removed, so for
                    // a batch on day D rows dated D and D+1 are matched.
                    var forward_dt = BRDR_MVMT_DEL.MVMT_DT.AddDays(1);
                    var arrv = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && s.HSG_ID == ORIGIN_BRDR_MVMT.DEST_HSG_ID
                     && (s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT || s.MVMT_DT == forward_dt) && s.NEW_ARRV_DT == BRDR_MVMT_DEL.NEW_ARRV_DT && (s.ACTV_ST == 0 || s.ACTV_ST == 1)).ToList();

                    if (arrv.Count() > 0)
                    {
                        foreach (var item in arrv)
                        {
                            // Only ACTV_ST 0 rows trigger the quantity and source-row reversal;
                            // ACTV_ST 1 rows are deleted without adjusting any count.
                            if (item.ACTV_ST == 0)
                            {
                                // Here the source row is located through ORIGIN_BRDR_MVMT's HSG_ID
                                // and MVMT_DT rather than the destination row's date, so a D+1
                                // destination row still maps back to the day-D send; the count
                                // steps then match the partial branch.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == ORIGIN_BRDR_MVMT.SITE_ID && s.HSG_ID == ORIGIN_BRDR_MVMT.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == ORIGIN_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == ORIGIN_BRDR_MVMT.NEW_ARRV_DT && s.ACTV_ST == 2).FirstOrDefault();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.RCV_QTY -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY -= 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }

                                var REVERT_TXN_HSG_RPLCMT2 = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT2 != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT2.TFR_QTY -= 1;
                                    REVERT_TXN_HSG_RPLCMT2.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT2).State = System.Data.Entity.EntityState.Modified;
                                }

                                var FOREWARD_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT && s.NEW_ARRV_DT == REVERT_BRDR_MVMT.NEW_ARRV_DT).FirstOrDefault();
                                if (FOREWARD_TXN_HSG_RPLCMT != null)
                                {
                                    FOREWARD_TXN_HSG_RPLCMT.NET_QTY -= 1;
                                    hsg_db.Entry(FOREWARD_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;

                                }
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;

                                tfr_db.Entry(REVERT_BRDR_MVMT).State = System.Data.Entity.EntityState.Modified;
                            }
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        // Saved together once the loop ends, hsg_db first and tfr_db second, as in
                        // the partial branch.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }

                }

                // Writes each posted move in two halves: the source row is set to ACTV_ST 2
                // pointing at DEST_HSG_ID, and an ACTV_ST 0 row is added at the destination for
                // the same day if none exists. This runs after either revert branch, so BRDR_IDs
                // kept in a partial edit are updated in place rather than added twice.
                if (BRDR_MVMT != null)
                {
                    foreach (var item in BRDR_MVMT)
                    {
                        {
                            // An existing source row on MVMT_DT in ACTV_ST 0 or 2 is reused, so
                            // posting the same move again updates it; DEST_HSG_DT is always set
                            // from MVMT_DT, making the recorded move same-day.
                            var chk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID
                            && s.MVMT_DT == item.MVMT_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT && (s.ACTV_ST == 0 || s.ACTV_ST == 2)).FirstOrDefault();
                            if (chk != null)
                            {
                                chk.BRDR_ID = item.BRDR_ID;
                                chk.SITE_ID = item.SITE_ID;
                                chk.HSG_ID = item.HSG_ID;
                                chk.ACTV_ST = 2;
                                chk.DEST_HSG_ID = item.DEST_HSG_ID;
                                chk.DEST_HSG_DT = item.MVMT_DT;
                                chk.UDT_USR_ID = 1;
                                chk.UDT_DT = DateTime.Now;
                                tfr_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                                tfr_db.SaveChanges();
                            }
                            else
                            {
                                // A new source row takes BRDR_TP from the BRDR_ID's MAS_BRDR_ALL
                                // record and is created directly in ACTV_ST 2.
                                BRDR_MVMT chk2 = new BRDR_MVMT();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                                chk2.DOC_CODE = item.DOC_CODE;
                                chk2.BRDR_ID = item.BRDR_ID;
                                chk2.BRDR_TP = GND.BRDR_TP;
                                chk2.SITE_ID = item.SITE_ID;
                                chk2.HSG_ID = item.HSG_ID;
                                chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk2.MVMT_DT = item.MVMT_DT;
                                chk2.DEST_HSG_ID = item.DEST_HSG_ID;
                                chk2.DEST_HSG_DT = item.MVMT_DT;
                                chk2.ACTV_ST = 2;
                                chk2.CRT_USR_ID = 1;
                                chk2.CRT_DT = DateTime.Now;
                                tfr_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                                tfr_db.SaveChanges();
                            }

                            // The latest earlier ACTV_ST 0 row for this BRDR_ID at the source
                            // becomes ACTV_ST 1. It is only marked Modified here and is written by
                            // the next tfr_db.SaveChanges call made later in this action.
                            var chk3 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID
                            && s.MVMT_DT < item.MVMT_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT && s.ACTV_ST == 0).OrderByDescending(s => s.MVMT_DT).FirstOrDefault();
                            if (chk3 != null)
                            {
                                chk3.ACTV_ST = 1;
                                chk3.UDT_USR_ID = 1;
                                chk3.UDT_DT = DateTime.Now;
                                tfr_db.Entry(chk3).State = System.Data.Entity.EntityState.Modified;
                            }
                        }

                        {
                            // The destination check matches MVMT_TP 0 rather than ACTV_ST, so an
                            // existing destination row of any ACTV_ST on that day blocks a second
                            // insert.
                            var chk4 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.DEST_HSG_ID && s.BRDR_ID == item.BRDR_ID && s.NEW_ARRV_DT == item.NEW_ARRV_DT
                            && s.MVMT_DT == item.MVMT_DT && s.MVMT_TP == 0).FirstOrDefault();
                            if (chk4 == null)
                            {
                                // The destination row is created in ACTV_ST 0 with no DEST fields,
                                // for the same DOC_CODE, NEW_ARRV_DT and MVMT_DT as the move.
                                BRDR_MVMT chk5 = new BRDR_MVMT();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                                chk5.DOC_CODE = item.DOC_CODE;
                                chk5.BRDR_ID = item.BRDR_ID;
                                chk5.BRDR_TP = GND.BRDR_TP;
                                chk5.SITE_ID = item.SITE_ID;
                                chk5.HSG_ID = item.DEST_HSG_ID;
                                chk5.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk5.MVMT_DT = item.MVMT_DT;
                                chk5.ACTV_ST = 0;
                                chk5.CRT_USR_ID = 1;
                                chk5.CRT_DT = DateTime.Now;
                                tfr_db.Entry(chk5).State = System.Data.Entity.EntityState.Added;
                                tfr_db.SaveChanges();
                            }
                        }
                    }
                }

                // REDUCE rows carry source totals: TFR_QTY and NET_QTY are replaced with the
                // posted values, not adjusted. These run before INCREASE, so for a key present in
                // both lists the INCREASE NET_QTY is the one that remains.
                if (TXN_HSG_RPLCMT_REDUCE != null)
                    foreach (var item in TXN_HSG_RPLCMT_REDUCE)
                    {
                        var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                        if (chk == null)
                        {
                            TXN_HSG_RPLCMT chk2 = new TXN_HSG_RPLCMT();
                            chk2.USR_ID = 1;
                            chk2.SITE_ID = item.SITE_ID;
                            chk2.HSG_ID = item.HSG_ID;
                            chk2.TXN_DT = item.TXN_DT;
                            chk2.RCRD_DT = DateTime.Now;
                            chk2.GND = item.GND;
                            chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                            chk2.TFR_QTY = item.TFR_QTY;
                            chk2.NET_QTY = item.NET_QTY;

                            hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            chk.TFR_QTY = item.TFR_QTY;
                            chk.NET_QTY = item.NET_QTY;
                            chk.UDT_USR_ID = 1;
                            chk.UDT_DT = DateTime.Now;
                            hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }

                // INCREASE rows carry destination totals and replace RCV_QTY and NET_QTY; on
                // update GND and NEW_ARRV_DT keep their stored values because they are part of the
                // match.
                if (TXN_HSG_RPLCMT_INCREASE != null)
                    foreach (var item in TXN_HSG_RPLCMT_INCREASE)
                    {
                        var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                        if (chk == null)
                        {
                            TXN_HSG_RPLCMT chk2 = new TXN_HSG_RPLCMT();
                            chk2.USR_ID = 1;
                            chk2.SITE_ID = item.SITE_ID;
                            chk2.HSG_ID = item.HSG_ID;
                            chk2.TXN_DT = item.TXN_DT;
                            chk2.RCRD_DT = DateTime.Now;
                            chk2.GND = item.GND;
                            chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                            chk2.RCV_QTY = item.RCV_QTY;
                            chk2.NET_QTY = item.NET_QTY;
                            chk2.UDT_USR_ID = 1;
                            chk2.UDT_DT = DateTime.Now;
                            hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            chk.USR_ID = 1;
                            chk.SITE_ID = item.SITE_ID;
                            chk.HSG_ID = item.HSG_ID;
                            chk.TXN_DT = item.TXN_DT;
                            chk.RCV_QTY = item.RCV_QTY;
                            chk.NET_QTY = item.NET_QTY;
                            chk.UDT_USR_ID = 1;
                            chk.UDT_DT = DateTime.Now;
                            hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }

                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Records, edits or removes losses of BRDR_IDs at one HSG_ID on LOST_DT. As with moves,
        /// BRDR_LOST_DEL names the day on file and picks a partial or full revert; then quantity
        /// totals are stored, open rows are carried forward to LOST_DT and marked, BRDR_LOST rows
        /// are upserted, and the REDUCE totals are written last.
        /// </summary>
        [HttpPost]
        public ActionResult HSGRPLDT01_LOST_INSERT(
            List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT,
            List<BRDR_LOST> BRDR_LOST,
            List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT_REDUCE,
            BRDR_LOST BRDR_LOST_DEL
        )
        {
            try
            {
                // Partial revert: a BRDR_LOST row for that day and NEW_ARRV_DT whose BRDR_ID is
                // not in the posted list is undone. Without BRDR_LOST_DEL neither revert branch
                // runs.
                if (BRDR_LOST != null && BRDR_LOST_DEL != null)
                {
                    var lost = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).ToList();
                    var revert_lost = lost.Where(a => !BRDR_LOST.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();

                    if (revert_lost.Count() > 0)
                    {
                        foreach (var item in revert_lost)
                        {
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            // The quantity step follows LOST_TP: 0 takes one from DIED_TOT, 1
                            // takes one from DSCRD_TOT, and either gives one back to NET_QTY, so
                            // DIED_TOT 3 and NET_QTY 40 become 2 and 41. Any other LOST_TP changes
                            // no quantity.
                            if (item.LOST_TP == 0)
                            {
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.DIED_TOT -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }
                            }
                            else if (item.LOST_TP == 1)
                            {
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).FirstOrDefault();
                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.DSCRD_TOT -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }
                            }

                            // The BRDR_ID's movement row on LOST_DT in ACTV_ST 3 or 4 goes back to
                            // ACTV_ST 0; that movement row stays, and only the BRDR_LOST row is
                            // deleted.
                            var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();
                            if (REVERT_BRDR_MVMT != null)
                            {
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                tfr_db.Entry(REVERT_BRDR_MVMT).State = System.Data.Entity.EntityState.Modified;
                            }
                            tfr_db.BRDR_LOST.Remove(item);
                        }
                        // Count and status changes from the loop are saved together here, hsg_db
                        // first and tfr_db second.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                else if (BRDR_LOST == null && BRDR_LOST_DEL != null)
                {
                    // Full revert, used when no BRDR_LOST list is posted: every BRDR_LOST row for
                    // that day and NEW_ARRV_DT is undone with the same steps as the partial
                    // branch.
                    var lost = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).ToList();
                    if (lost.Count() > 0)
                    {
                        foreach (var item in lost)
                        {
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            if (item.LOST_TP == 0)
                            {
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).FirstOrDefault();

                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.DIED_TOT -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }
                            }
                            else if (item.LOST_TP == 1)
                            {
                                var REVERT_TXN_HSG_RPLCMT = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT && s.NEW_ARRV_DT == BRDR_LOST_DEL.NEW_ARRV_DT).FirstOrDefault();
                                if (REVERT_TXN_HSG_RPLCMT != null)
                                {
                                    REVERT_TXN_HSG_RPLCMT.DSCRD_TOT -= 1;
                                    REVERT_TXN_HSG_RPLCMT.NET_QTY += 1;
                                    hsg_db.Entry(REVERT_TXN_HSG_RPLCMT).State = System.Data.Entity.EntityState.Modified;
                                }
                            }

                            var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();
                            if (REVERT_BRDR_MVMT != null)
                            {
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                tfr_db.Entry(REVERT_BRDR_MVMT).State = System.Data.Entity.EntityState.Modified;
                            }
                            tfr_db.BRDR_LOST.Remove(item);
                        }
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }

                if (TXN_HSG_RPLCMT != null)
                {
                    foreach (var item in TXN_HSG_RPLCMT)
                    {
                        // Unlike HSGRPLDT01_INSERT, a NET_QTY of zero is also written, so a total
                        // of zero is stored; only negative values are skipped.
                        if (item.NET_QTY >= 0)
                        {
                            var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                            if (chk == null)
                            {
                                TXN_HSG_RPLCMT chk2 = new TXN_HSG_RPLCMT();
                                chk2.USR_ID = 1;
                                chk2.SITE_ID = item.SITE_ID;
                                chk2.HSG_ID = item.HSG_ID;
                                chk2.TXN_DT = item.TXN_DT;
                                chk2.RCRD_DT = DateTime.Now;
                                chk2.GND = item.GND;
                                chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk2.NET_QTY = item.NET_QTY;
                                chk2.UDT_USR_ID = 1;
                                chk2.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                chk.USR_ID = 1;
                                chk.SITE_ID = item.SITE_ID;
                                chk.HSG_ID = item.HSG_ID;
                                chk.TXN_DT = item.TXN_DT;
                                chk.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk.NET_QTY = item.NET_QTY;
                                chk.UDT_USR_ID = 1;
                                chk.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }


                // Each posted loss first carries open rows forward to LOST_DT, then marks the
                // BRDR_ID's row on LOST_DT, then upserts its BRDR_LOST row; the marking step
                // depends on the carried-forward row existing when the BRDR_ID's last ACTV_ST 0
                // row is dated before LOST_DT.
                if (BRDR_LOST != null)
                {
                    foreach (var item in BRDR_LOST)
                    {
                        {
                            // chk3 takes every ACTV_ST 0 row at this SITE_ID and HSG_ID dated
                            // before LOST_DT, for all BRDR_IDs and NEW_ARRV_DT values, newest
                            // first; the carry-forward therefore runs again for each posted loss,
                            // not once per BRDR_ID.
                            var chk3 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID
                            && s.MVMT_DT < item.LOST_DT && s.ACTV_ST == 0).OrderByDescending(s => s.MVMT_DT).ToList();
                            if (chk3 != null)
                            {
                                foreach (var mvmt in chk3)
                                {
                                    // For each such row with no ACTV_ST 0 row yet on LOST_DT, a
                                    // copy dated LOST_DT is added and the earlier row set to
                                    // ACTV_ST 1, both saved at once. Because rows come newest
                                    // first, once a BRDR_ID's latest earlier row is copied, its
                                    // older ACTV_ST 0 rows with the same NEW_ARRV_DT find that
                                    // copy and are skipped, so they stay ACTV_ST 0.
                                    var chk4 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == mvmt.SITE_ID && s.HSG_ID == mvmt.HSG_ID && s.BRDR_ID == mvmt.BRDR_ID && s.NEW_ARRV_DT == mvmt.NEW_ARRV_DT
                            && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0).FirstOrDefault();
                                    if (chk4 == null)
                                    {
                                        BRDR_MVMT chk5 = new BRDR_MVMT();
                                        var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == mvmt.BRDR_ID).FirstOrDefault();
                                        chk5.DOC_CODE = mvmt.DOC_CODE;
                                        chk5.BRDR_ID = mvmt.BRDR_ID;
                                        chk5.BRDR_TP = GND.BRDR_TP;
                                        chk5.SITE_ID = mvmt.SITE_ID;
                                        chk5.HSG_ID = mvmt.HSG_ID;
                                        chk5.NEW_ARRV_DT = mvmt.NEW_ARRV_DT;
                                        chk5.MVMT_DT = item.LOST_DT;
                                        chk5.ACTV_ST = 0;
                                        chk5.CRT_USR_ID = 1;
                                        chk5.CRT_DT = DateTime.Now;
                                        tfr_db.Entry(chk5).State = System.Data.Entity.EntityState.Added;

                                        var chk6 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == mvmt.SITE_ID && s.HSG_ID == mvmt.HSG_ID && s.BRDR_ID == mvmt.BRDR_ID && s.NEW_ARRV_DT == mvmt.NEW_ARRV_DT
                                && s.MVMT_DT == mvmt.MVMT_DT && s.ACTV_ST == 0).FirstOrDefault();
                                        chk6.ACTV_ST = 1;
                                        chk6.UDT_USR_ID = 1;
                                        chk6.UDT_DT = DateTime.Now;
                                        tfr_db.Entry(chk6).State = System.Data.Entity.EntityState.Modified;
                                        tfr_db.SaveChanges();
                                    }
                                }

                            }
                        }

                        {
                            // The BRDR_ID's ACTV_ST 0 row on LOST_DT becomes ACTV_ST 3 when
                            // LOST_TP is 0 and 4 for any other LOST_TP; if no such row exists, no
                            // movement row is marked.
                            var chk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0).FirstOrDefault();
                            if (chk != null)
                            {
                                chk.ACTV_ST = item.LOST_TP == 0 ? 3 : 4;
                                chk.UDT_USR_ID = 1;
                                chk.UDT_DT = DateTime.Now;
                                tfr_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                                tfr_db.SaveChanges();
                            }
                        }

                        // BRDR_LOST rows are keyed by SITE_ID, HSG_ID, LOST_DT and BRDR_ID; an
                        // existing row keeps its USR_ID and takes the posted LOST_TP, causes and
                        // NEW_ARRV_DT with a fresh RCRD_DT.
                        var chk2 = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.LOST_DT == item.LOST_DT && s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                        if (chk2 == null)
                        {
                            BRDR_LOST chk2_2 = new BRDR_LOST();
                            chk2_2.USR_ID = 1;
                            chk2_2.SITE_ID = item.SITE_ID;
                            chk2_2.HSG_ID = item.HSG_ID;
                            chk2_2.RCRD_DT = DateTime.Now;
                            chk2_2.LOST_DT = item.LOST_DT;
                            chk2_2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                            chk2_2.BRDR_ID = item.BRDR_ID;
                            chk2_2.LOST_TP = item.LOST_TP;
                            chk2_2.CAUS_1 = item.CAUS_1;
                            chk2_2.CAUS_2 = item.CAUS_2;
                            chk2_2.CAUS_3 = item.CAUS_3;
                            tfr_db.Entry(chk2_2).State = System.Data.Entity.EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            chk2.RCRD_DT = DateTime.Now;
                            chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                            chk2.BRDR_ID = item.BRDR_ID;
                            chk2.LOST_TP = item.LOST_TP;
                            chk2.CAUS_1 = item.CAUS_1;
                            chk2.CAUS_2 = item.CAUS_2;
                            chk2.CAUS_3 = item.CAUS_3;
                            tfr_db.Entry(chk2).State = System.Data.Entity.EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }

                // These totals only update rows that already exist, replacing DIED_TOT, DSCRD_TOT
                // and NET_QTY with the posted values; an item with no stored row is ignored.
                // Running last, they override any NET_QTY written from TXN_HSG_RPLCMT for the same
                // key.
                if (TXN_HSG_RPLCMT_REDUCE != null)
                    foreach (var item in TXN_HSG_RPLCMT_REDUCE)
                    {
                        var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                        if (chk != null)
                        {
                            chk.DIED_TOT = item.DIED_TOT;
                            chk.DSCRD_TOT = item.DSCRD_TOT;
                            chk.NET_QTY = item.NET_QTY;
                            chk.UDT_USR_ID = 1;
                            chk.UDT_DT = DateTime.Now;
                            hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }

                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true unless a TXN_HSG_RPLCMT row with the same SITE_ID, HSG_ID, GND and
        /// NEW_ARRV_DT has a TXN_DT after the given one and positive NET_QTY; e.g. a row for the
        /// next day with NET_QTY 12 makes it false, while one with NET_QTY 0 does not.
        /// </summary>
        public ActionResult HSGRPLDT01_ADD_CHECK_MVMT(string SITE_ID, string HSG_ID, string GND, DateTime? TXN_DT, DateTime? NEW_ARRV_DT)
        {
            try
            {
                var status = true;
                var hchk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > TXN_DT
                && s.NEW_ARRV_DT == NEW_ARRV_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                if (hchk != null)
                {
                    status = false;
                }

                return Json(status, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns false when this BRDR_ID has a BRDR_MVMT row at the same SITE_ID, HSG_ID and
        /// NEW_ARRV_DT dated after MVMT_DT with any ACTV_ST other than 0; an empty BRDR_ID always
        /// gives true.
        /// </summary>
        public ActionResult HSGRPLDT01_REVERT_CHECK_MVMT(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, DateTime? NEW_ARRV_DT, string BRDR_ID)
        {
            try
            {
                var status = true;
                var tchk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID
                && s.MVMT_DT > MVMT_DT && s.NEW_ARRV_DT == NEW_ARRV_DT && s.ACTV_ST != 0).FirstOrDefault();
                if (tchk != null && BRDR_ID != "")
                {
                    status = false;
                }

                return Json(status, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Stricter than the movement check: any later BRDR_MVMT row at this SITE_ID, HSG_ID and
        /// NEW_ARRV_DT, for any BRDR_ID and any ACTV_ST, gives false, as does a later
        /// TXN_HSG_RPLCMT row for the GND with positive NET_QTY.
        /// </summary>
        public ActionResult HSGRPLDT01_ADD_CHECK_LOST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, DateTime NEW_ARRV_DT)
        {
            try
            {
                var status = true;
                var tchk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT
                && s.NEW_ARRV_DT == NEW_ARRV_DT).FirstOrDefault();
                if (tchk != null)
                {
                    status = false;
                }
                var hchk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > MVMT_DT
                 && s.NEW_ARRV_DT == NEW_ARRV_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                if (hchk != null)
                {
                    status = false;
                }
                return Json(status, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false when this BRDR_ID has a later BRDR_MVMT row with ACTV_ST other than 0 (a
        /// test skipped for an empty BRDR_ID), or when any later TXN_HSG_RPLCMT row exists for the
        /// GND and NEW_ARRV_DT whatever its NET_QTY.
        /// </summary>
        public ActionResult HSGRPLDT01_REVERT_CHECK_LOST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID, int LOST_TP, DateTime NEW_ARRV_DT)
        {
            try
            {
                if (LOST_TP == 0)
                {
                    LOST_TP = 3;
                }
                else if (LOST_TP == 1)
                {
                    LOST_TP = 4;
                }
                var status = true;
                var tchk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID
                && s.MVMT_DT > MVMT_DT && s.NEW_ARRV_DT == NEW_ARRV_DT && s.ACTV_ST != 0).FirstOrDefault();
                if (tchk != null && BRDR_ID != "")
                {
                    status = false;
                }
                var hchk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.GND == GND && s.TXN_DT > MVMT_DT && s.NEW_ARRV_DT == NEW_ARRV_DT).FirstOrDefault();
                if (hchk != null)
                {
                    status = false;
                }

                return Json(status, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Records arrivals: posted TXN_HSG_RPLCMT totals with positive NET_QTY are upserted,
        /// writing NEW_ARRV_QTY and NET_QTY, and each posted BRDR_MVMT gets an ACTV_ST 0 row at its
        /// HSG_ID unless a MVMT_TP 0 row already exists there for the same BRDR_ID, NEW_ARRV_DT and
        /// MVMT_DT. Neither list is filtered by site.
        /// </summary>
        [HttpPost]
        public ActionResult HSGRPLDT01_RECEIVE(
            List<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT,
            List<BRDR_MVMT> BRDR_MVMT
        )
        {
            try
            {
                if (TXN_HSG_RPLCMT != null)
                {
                    foreach (var item in TXN_HSG_RPLCMT)
                    {
                        if (item.NET_QTY > 0)
                        {
                            var chk = hsg_db.TXN_HSG_RPLCMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT && s.NEW_ARRV_DT == item.NEW_ARRV_DT).FirstOrDefault();
                            if (chk == null)
                            {
                                TXN_HSG_RPLCMT chk2 = new TXN_HSG_RPLCMT();
                                chk2.USR_ID = 1;
                                chk2.SITE_ID = item.SITE_ID;
                                chk2.HSG_ID = item.HSG_ID;
                                chk2.TXN_DT = item.TXN_DT;
                                chk2.RCRD_DT = DateTime.Now;
                                chk2.GND = item.GND;
                                chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk2.NEW_ARRV_QTY = item.NEW_ARRV_QTY;
                                chk2.NET_QTY = item.NET_QTY;
                                chk2.UDT_USR_ID = 1;
                                chk2.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                chk.USR_ID = 1;
                                chk.SITE_ID = item.SITE_ID;
                                chk.HSG_ID = item.HSG_ID;
                                chk.TXN_DT = item.TXN_DT;
                                chk.NEW_ARRV_QTY = item.NEW_ARRV_QTY;
                                chk.NET_QTY = item.NET_QTY;
                                chk.UDT_USR_ID = 1;
                                chk.UDT_DT = DateTime.Now;
                                hsg_db.Entry(chk).State = System.Data.Entity.EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }
                if (BRDR_MVMT != null)
                {
                    foreach (var item in BRDR_MVMT)
                    {
                        {
                            var chk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID
                            && s.NEW_ARRV_DT == item.NEW_ARRV_DT && s.MVMT_DT == item.MVMT_DT && s.MVMT_TP == 0).FirstOrDefault();
                            if (chk == null)
                            {
                                BRDR_MVMT chk2 = new BRDR_MVMT();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                                chk2.DOC_CODE = item.DOC_CODE;
                                chk2.BRDR_ID = item.BRDR_ID;
                                chk2.BRDR_TP = GND.BRDR_TP;
                                chk2.SITE_ID = item.SITE_ID;
                                chk2.HSG_ID = item.HSG_ID;
                                chk2.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                chk2.MVMT_DT = item.MVMT_DT;
                                chk2.ACTV_ST = 0;
                                chk2.CRT_USR_ID = 1;
                                chk2.CRT_DT = DateTime.Now;
                                tfr_db.Entry(chk2).State = System.Data.Entity.EntityState.Added;
                                tfr_db.SaveChanges();
                            }

                            // item.DEST_HSG_ID here names the sending HSG_ID: the first ACTV_ST 5
                            // row for this BRDR_ID there, matched on HSG_ID and BRDR_ID only with
                            // no site or date condition, is pointed at the receiving HSG_ID and
                            // MVMT_DT.
                            var chk3 = tfr_db.BRDR_MVMT.Where(s => s.HSG_ID == item.DEST_HSG_ID && s.BRDR_ID == item.BRDR_ID && s.ACTV_ST == 5).FirstOrDefault();
                            if (chk3 != null)
                            {
                                chk3.DEST_HSG_ID = item.HSG_ID;
                                chk3.DEST_HSG_DT = item.MVMT_DT;
                                tfr_db.Entry(chk3).State = System.Data.Entity.EntityState.Modified;
                                tfr_db.SaveChanges();
                            }
                        }
                    }
                }
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Disposes the three contexts only when called with disposing true, then lets the base
        /// controller finish its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mas_db.Dispose();
                hsg_db.Dispose();
                tfr_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
