/*
 * Serves the pages and AJAX endpoints for entering and reading daily TXN_HSG_NRSRY rows, along
 * with HSG_ALL_HLT_CHK and HSG_TEMP_HMD rows. GET actions put the search values and the site and
 * house lists from the master context into ViewBag. POST actions read from or write to the second
 * context. Reads come either from the GET_HSG_NRS procedure or straight from the TXN_HSG_NRSRY
 * table, and are returned as JSON under a data property. Every write action upserts row by row: it
 * looks up a stored row by a composite key, inserts when there is none, updates it otherwise, and
 * calls SaveChanges after each row, so rows saved before a failure stay saved.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Models;
using Microsoft.Ajax.Utilities;

namespace WelnoMex.Areas.Housing.Controllers
{
    /// <summary>
    /// SessionTimeout runs for every action here, and several actions also read its static
    /// SITE_ID_ACCESS to decide which site ids may be listed or saved.
    /// </summary>
    [SessionTimeout]
    public class NRSController : Controller
    {
        /// <summary>
        /// Context for the MAS_SITE and MAS_HSG lookup lists; MVC builds a new controller, and so
        /// new contexts, for each request.
        /// </summary>
        private Master.Models.FIS_MAS_DBEntities mas_db = new Master.Models.FIS_MAS_DBEntities();
        /// <summary>
        /// Context for the transaction tables that the POST actions read and write, and for the
        /// GET_HSG_NRS procedure.
        /// </summary>
        private FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();

        // GET: Housing/NRSController
        public ActionResult HSGNRSDT01(string[] searchSiteid, string[] searchHsgid, DateTime? searchDate)
        {
            // The search values go back to the view so the form keeps them after reloading.
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchHsgid = searchHsgid;
            // With no date given, the page opens on yesterday, which is DateTime.Now minus one
            // day, time part included.
            ViewBag.searchDate = searchDate == null ? DateTime.Now.AddDays(-1) : searchDate;

            // Only sites whose SITE_ID is in SITE_ID_ACCESS are offered, and SELECT applies the
            // same filter to its results.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            // Only houses with HSG_TP_CODE "C" are listed; RECIVE uses the same filter to build
            // its default house list.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "C").ToList();

            return View();
        }

        // POST: Housing/NRSController
        [HttpPost]
        public ActionResult HSGNRSDT01_SELECT(string[] searchSiteid, DateTime? searchDate, string[] searchHsgid)
        {
            try
            {
                // Each filter that was not given is passed to the procedure as an empty string
                // rather than null.
                string SITE_ID_S = "";
                string HSG_ID_S = "";
                string SEARCH_DATE = "";

                if (searchSiteid != null)
                {
                    // The procedure takes each list as one comma-separated string, so site ids
                    // {"S1","S2"} are sent as "S1,S2".
                    SITE_ID_S = string.Join(",", searchSiteid);
                }

                if (searchHsgid != null)
                {
                    HSG_ID_S = string.Join(",", searchHsgid);
                }


                // A null DateTime? gives an empty ToString(), so SEARCH_DATE stays empty.
                // Otherwise the date is sent as yyyy-MM-dd text and its time part is dropped.
                if (!string.IsNullOrEmpty(searchDate.ToString()))
                {
                    SEARCH_DATE = string.Format("{0:yyyy-MM-dd}", searchDate);
                }

                // 1. call procedure
                List<GET_HSG_NRS_Result> result = hsg_db.GET_HSG_NRS(SITE_ID_S, HSG_ID_S, SEARCH_DATE).Where(b => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(b.SITE_ID)).ToList();

                // The procedure rows are filtered again against SITE_ID_ACCESS before serializing,
                // so sites outside the list never reach the response, even if they were named in
                // searchSiteid.
                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, with its original stack trace, so MVC's
                // error handling receives it; the same pattern closes every action below.
                throw;
            }
        }

        /// <summary>
        /// Returns the stored TXN_HSG_NRSRY rows for one site and one TXN_DT, limited to the chosen
        /// houses. It reads the table directly rather than the procedure, and it takes a single
        /// site id rather than a list.
        /// </summary>
        [HttpPost]
        public ActionResult HSGNRSDT01_RECIVE(string searchSiteid, DateTime? searchDate, string[] searchHsgid)
        {
            try
            {
                string HSG_ID = "";
                if (searchHsgid == null)
                {
                    // With no house chosen, every HSG_TP_CODE "C" house from the master context is
                    // used, so the page gets all such houses for the site.
                    HSG_ID = string.Join(",", mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "C").Select(s => s.HSG_ID));
                }else
                {
                    HSG_ID = string.Join(",", searchHsgid);
                }

                // Both branches end as one comma-joined string, which is split back into an array
                // so the query can use Contains; EF turns that into an IN list.
                string[] HSG_IDS = HSG_ID.Split(',');
                // TXN_DT is compared for exact equality, so a stored value matches only when its
                // time part equals that of searchDate.
                var db = hsg_db.TXN_HSG_NRSRY.Where(nrs => nrs.SITE_ID == searchSiteid).Where(nrs => nrs.TXN_DT == searchDate).Where(nrs => HSG_IDS.Contains(nrs.HSG_ID));

                // UK_KEY joins SITE_ID, HSG_ID, the TXN_DT text and GEN with no separator. For
                // example, site "S1", house "H2" and GEN "G" give "S1H2" followed by the date text
                // and then "G", a per-row key for the client.
                var result = db.Select(nrs => new { UK_KEY = nrs.SITE_ID.ToString() + nrs.HSG_ID.ToString() + nrs.TXN_DT.ToString() + nrs.GEN , nrs.TXN_DT, nrs.SITE_ID, nrs.HSG_ID, nrs.GEN, nrs.NEW_ARRV_QTY }).ToList();

                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // GET: Housing/NRSController
        public ActionResult HSGNRSDT02(string[] searchSiteid, string[] searchCode)
        {
            // Unlike HSGNRSDT01, this action lists every site and every house with no filter;
            // searchCode is only passed back to the view.
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchCode = searchCode;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();

            return View();
        }

        // ************************************************************* INSERT   ***********************************************************************************
        [HttpPost]
        public ActionResult HSGNRSDT01_INSERT_RECEIVE(List<TXN_HSG_NRSRY> TXN_HSG_NRSRY)
        {
            try
            {
                // A posted null list makes the foreach throw, and that exception is rethrown. Rows
                // are processed in the order they were posted.
                foreach (TXN_HSG_NRSRY field in TXN_HSG_NRSRY)
                {
                    // CHECK DUPLICATE THE DATA
                    TXN_HSG_NRSRY check_duplicate = hsg_db.TXN_HSG_NRSRY.Where(s
                                            => s.SITE_ID == field.SITE_ID
                                            && s.HSG_ID == field.HSG_ID
                                            && s.TXN_DT == field.TXN_DT
                                            && s.GEN == field.GEN)
                                            .FirstOrDefault();

                    // A row is written only when NET_AMT or NEW_ARRV_QTY is above zero. For
                    // example, NET_AMT 0 and NEW_ARRV_QTY 0 take neither branch, so a zero entry
                    // neither creates a row nor overwrites a stored one.
                    if (check_duplicate == null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0))
                    {
                        TXN_HSG_NRSRY map = new TXN_HSG_NRSRY();

                        map.USER_ID = 1;
                        map.SITE_ID = field.SITE_ID;
                        map.HSG_ID = field.HSG_ID;
                        map.TXN_DT = field.TXN_DT;
                        // RCRD_DT and UDT_DT both take the server's local time at save, not a time
                        // sent by the client.
                        map.RCRD_DT = DateTime.Now;

                        map.GEN = field.GEN;
                        map.NEW_ARRV_QTY = field.NEW_ARRV_QTY;
                        map.NET_AMT = field.NET_AMT;

                        map.UDT_USR_ID = 999;
                        map.UDT_DT = DateTime.Now;

                        // Saving right after marking the row Added commits it before the next
                        // lookup, so a later row in the same list with the same key finds it and
                        // takes the update branch.
                        hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }else if (check_duplicate != null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0))
                    {
                        // The update changes only the receive columns. DIED_*, DSCRD_*, SALE_TOT,
                        // TFR_QTY and HSG_DST keep their stored values, and GEN is rewritten with
                        // the same value it was matched on.
                        check_duplicate.RCRD_DT = DateTime.Now; 

                        check_duplicate.GEN = field.GEN;
                        check_duplicate.NEW_ARRV_QTY = field.NEW_ARRV_QTY;
                        check_duplicate.NET_AMT = field.NET_AMT;

                        check_duplicate.UDT_USR_ID = 999;
                        check_duplicate.UDT_DT = DateTime.Now;

                        // The entity is already tracked from the lookup, and setting Modified
                        // marks every one of its properties for the UPDATE.
                        hsg_db.Entry(check_duplicate).State = System.Data.Entity.EntityState.Modified;
                        hsg_db.SaveChanges();

                    }

                }


                // An empty JSON string is the success reply; failures show up only as the rethrown
                // exception.
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves a whole day's entry in one call: TXN_HSG_NRSRY rows first, then health checks,
        /// then temperature and humidity rows. Each list is filtered to sites in SITE_ID_ACCESS.
        /// The first list must be present; the other two may be null.
        /// </summary>
        [HttpPost]
        public ActionResult HSGNRSDT01_INSERT(List<TXN_HSG_NRSRY> TXN_HSG_NRSRY, List<HSG_ALL_HLT_CHK> HSG_ALL_HLT_CHK, List<HSG_TEMP_HMD> HSG_TEMP_HMD)
        {
            try
            {
                // Rows for sites outside SITE_ID_ACCESS are skipped without an error. A null
                // TXN_HSG_NRSRY list makes Where throw ArgumentNullException.
                foreach (TXN_HSG_NRSRY field in TXN_HSG_NRSRY.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                {
                    // CHECK DUPLICATE THE DATA
                    TXN_HSG_NRSRY check_duplicate = hsg_db.TXN_HSG_NRSRY.Where(s 
                                            => s.SITE_ID == field.SITE_ID
                                            && s.HSG_ID == field.HSG_ID
                                            && s.TXN_DT == field.TXN_DT
                                            && s.GEN == field.GEN)
                                            .FirstOrDefault();

                    // A row is saved when any of six totals is above zero. For example, all zeros
                    // except SALE_TOT 3 is inserted or updated, while all six at zero is skipped
                    // entirely.
                    if (check_duplicate == null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        TXN_HSG_NRSRY map = new TXN_HSG_NRSRY();

                        map.USER_ID = 1;
                        map.SITE_ID = field.SITE_ID;
                        map.HSG_ID = field.HSG_ID;
                        map.TXN_DT = field.TXN_DT;
                        map.RCRD_DT = DateTime.Now;

                        map.GEN = field.GEN;
                        map.NEW_ARRV_QTY = field.NEW_ARRV_QTY;
                        map.TFR_QTY = field.TFR_QTY;
                        map.HSG_DST = field.HSG_DST;

                        map.DIED_TOT = field.DIED_TOT;
                        map.DSCRD_TOT = field.DSCRD_TOT;
                        map.SALE_TOT = field.SALE_TOT;
                        map.NET_AMT = field.NET_AMT;

                        map.DIED_1_BRT = field.DIED_1_BRT;
                        map.DIED_2_COCH = field.DIED_2_COCH;
                        map.DIED_3_DRRHA = field.DIED_3_DRRHA;
                        map.DIED_4_LEG = field.DIED_4_LEG;
                        map.DIED_5_SKIN = field.DIED_5_SKIN;
                        map.DIED_6_RED = field.DIED_6_RED;
                        map.DIED_7_TET = field.DIED_7_TET;
                        map.DIED_8_SLIM = field.DIED_8_SLIM;
                        map.DIED_9_JNDCE = field.DIED_9_JNDCE;
                        map.DIED_10_ASCS = field.DIED_10_ASCS;
                        map.DIED_11_HER = field.DIED_11_HER;
                        map.DIED_12_OTHR = field.DIED_12_OTHR;

                        map.DSCRD_1_BRT = field.DSCRD_1_BRT;
                        map.DSCRD_2_COCH = field.DSCRD_2_COCH;
                        map.DSCRD_3_DRRHA = field.DSCRD_3_DRRHA;
                        map.DSCRD_4_LEG = field.DSCRD_4_LEG;
                        map.DSCRD_5_SKIN = field.DSCRD_5_SKIN;
                        map.DSCRD_6_RED = field.DSCRD_6_RED;
                        map.DSCRD_7_TET = field.DSCRD_7_TET;
                        map.DSCRD_8_SLIM = field.DSCRD_8_SLIM;
                        map.DSCRD_9_JNDCE = field.DSCRD_9_JNDCE;
                        map.DSCRD_10_ASCS = field.DSCRD_10_ASCS;
                        map.DSCRD_11_HER = field.DSCRD_11_HER;
                        map.DSCRD_12_OTHR = field.DSCRD_12_OTHR;

                        map.UDT_USR_ID = 999;
                        map.UDT_DT = DateTime.Now;

                        hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }else if (check_duplicate != null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        // The update writes every column that the insert writes, so in this file
                        // it is the one TXN_HSG_NRSRY write that replaces both the DIED_* and the
                        // DSCRD_* groups together.
                        check_duplicate.RCRD_DT = DateTime.Now;

                        check_duplicate.GEN = field.GEN;
                        check_duplicate.NEW_ARRV_QTY = field.NEW_ARRV_QTY;
                        check_duplicate.TFR_QTY = field.TFR_QTY;
                        check_duplicate.HSG_DST = field.HSG_DST;

                        check_duplicate.DIED_TOT = field.DIED_TOT;
                        check_duplicate.DSCRD_TOT = field.DSCRD_TOT;
                        check_duplicate.SALE_TOT = field.SALE_TOT;
                        check_duplicate.NET_AMT = field.NET_AMT;

                        check_duplicate.DIED_1_BRT = field.DIED_1_BRT;
                        check_duplicate.DIED_2_COCH = field.DIED_2_COCH;
                        check_duplicate.DIED_3_DRRHA = field.DIED_3_DRRHA;
                        check_duplicate.DIED_4_LEG = field.DIED_4_LEG;
                        check_duplicate.DIED_5_SKIN = field.DIED_5_SKIN;
                        check_duplicate.DIED_6_RED = field.DIED_6_RED;
                        check_duplicate.DIED_7_TET = field.DIED_7_TET;
                        check_duplicate.DIED_8_SLIM = field.DIED_8_SLIM;
                        check_duplicate.DIED_9_JNDCE = field.DIED_9_JNDCE;
                        check_duplicate.DIED_10_ASCS = field.DIED_10_ASCS;
                        check_duplicate.DIED_11_HER = field.DIED_11_HER;
                        check_duplicate.DIED_12_OTHR = field.DIED_12_OTHR;

                        check_duplicate.DSCRD_1_BRT = field.DSCRD_1_BRT;
                        check_duplicate.DSCRD_2_COCH = field.DSCRD_2_COCH;
                        check_duplicate.DSCRD_3_DRRHA = field.DSCRD_3_DRRHA;
                        check_duplicate.DSCRD_4_LEG = field.DSCRD_4_LEG;
                        check_duplicate.DSCRD_5_SKIN = field.DSCRD_5_SKIN;
                        check_duplicate.DSCRD_6_RED = field.DSCRD_6_RED;
                        check_duplicate.DSCRD_7_TET = field.DSCRD_7_TET;
                        check_duplicate.DSCRD_8_SLIM = field.DSCRD_8_SLIM;
                        check_duplicate.DSCRD_9_JNDCE = field.DSCRD_9_JNDCE;
                        check_duplicate.DSCRD_10_ASCS = field.DSCRD_10_ASCS;
                        check_duplicate.DSCRD_11_HER = field.DSCRD_11_HER;
                        check_duplicate.DSCRD_12_OTHR = field.DSCRD_12_OTHR;

                        check_duplicate.UDT_USR_ID = 999;
                        check_duplicate.UDT_DT = DateTime.Now;

                        hsg_db.Entry(check_duplicate).State = System.Data.Entity.EntityState.Modified;
                        hsg_db.SaveChanges();

                    }

                }

                // Health checks are optional in this request; a null list skips this block.
                if (HSG_ALL_HLT_CHK != null)
                {
                    foreach (HSG_ALL_HLT_CHK field in HSG_ALL_HLT_CHK.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        // A health check is keyed by SITE_ID, HSG_ID and HLT_CHK_DT, with no GEN,
                        // so there is one check per house per check date.
                        HSG_ALL_HLT_CHK check_dup = hsg_db.HSG_ALL_HLT_CHK.Where(s
                                                            => s.SITE_ID == field.SITE_ID
                                                            && s.HSG_ID == field.HSG_ID
                                                            && s.HLT_CHK_DT == field.HLT_CHK_DT)
                                                            .FirstOrDefault();

                        // A new check is stored only when at least one CAUS flag equals 1, but a
                        // stored check is always overwritten. Flags 0,0,1,0,0 are stored. All
                        // zeros with no stored row are skipped, and all zeros with a stored row
                        // clear its flags rather than deleting it.
                        if (check_dup == null && (field.CAUS_1 == 1 || field.CAUS_2 == 1 || field.CAUS_3 == 1 || field.CAUS_4 == 1 || field.CAUS_5 == 1))
                        {
                            HSG_ALL_HLT_CHK map = new HSG_ALL_HLT_CHK();

                            map.USR_ID = 1;
                            map.RCRD_DT = DateTime.Now;

                            map.HLT_CHK_DT = field.HLT_CHK_DT;
                            map.SITE_ID = field.SITE_ID;
                            map.HSG_ID = field.HSG_ID;
                            map.CAUS_1 = field.CAUS_1;
                            map.CAUS_2 = field.CAUS_2;
                            map.CAUS_3 = field.CAUS_3;
                            map.CAUS_4 = field.CAUS_4;
                            map.CAUS_5 = field.CAUS_5;

                            hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else if (check_dup != null)
                        {
                            check_dup.USR_ID = 1;
                            check_dup.RCRD_DT = DateTime.Now;

                            // The key columns are rewritten with the values they were matched on,
                            // so the row keeps its key.
                            check_dup.HLT_CHK_DT = field.HLT_CHK_DT;
                            check_dup.SITE_ID = field.SITE_ID;
                            check_dup.HSG_ID = field.HSG_ID;
                            check_dup.CAUS_1 = field.CAUS_1;
                            check_dup.CAUS_2 = field.CAUS_2;
                            check_dup.CAUS_3 = field.CAUS_3;
                            check_dup.CAUS_4 = field.CAUS_4;
                            check_dup.CAUS_5 = field.CAUS_5;

                            hsg_db.Entry(check_dup).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();

                        }

                    }
                }

                if (HSG_TEMP_HMD != null)
                {
                    // Temperature rows get the same access-list filter and are keyed by SITE_ID,
                    // HSG_ID and TXN_DT.
                    foreach (HSG_TEMP_HMD field in HSG_TEMP_HMD.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        HSG_TEMP_HMD check_dup = hsg_db.HSG_TEMP_HMD.Where(s
                                                    => s.SITE_ID == field.SITE_ID
                                                    && s.HSG_ID == field.HSG_ID
                                                    && s.TXN_DT == field.TXN_DT)
                                                    .FirstOrDefault();

                        // These rows are upserted with no value check, so empty readings are
                        // stored as well.
                        if (check_dup == null)
                        {
                            HSG_TEMP_HMD map = new HSG_TEMP_HMD();

                            map.SITE_ID = field.SITE_ID;
                            map.HSG_ID = field.HSG_ID;
                            map.TXN_DT = field.TXN_DT;
                            map.RCRD_DT = DateTime.Now;

                            map.TEMP_MNNG = field.TEMP_MNNG;
                            map.TEMP_EVNNG = field.TEMP_EVNNG;
                            // The averages are stored as posted; nothing here computes them from
                            // the morning and evening readings.
                            map.TEMP_AVG = field.TEMP_AVG;

                            map.HMD_MNNG = field.HMD_MNNG;
                            map.HMD_EVNNG = field.HMD_EVNNG;
                            map.HMD_AVG = field.HMD_AVG;

                            hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else if (check_dup != null)
                        {
                            check_dup.SITE_ID = field.SITE_ID;
                            check_dup.HSG_ID = field.HSG_ID;
                            check_dup.TXN_DT = field.TXN_DT;
                            check_dup.RCRD_DT = DateTime.Now;

                            check_dup.TEMP_MNNG = field.TEMP_MNNG;
                            check_dup.TEMP_EVNNG = field.TEMP_EVNNG;
                            check_dup.TEMP_AVG = field.TEMP_AVG;

                            check_dup.HMD_MNNG = field.HMD_MNNG;
                            check_dup.HMD_EVNNG = field.HMD_EVNNG;
                            check_dup.HMD_AVG = field.HMD_AVG;

                            hsg_db.Entry(check_dup).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();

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
        /// Saves only the died columns of TXN_HSG_NRSRY, using the same key and the same six-total
        /// guard as INSERT.
        /// </summary>
        [HttpPost]
        public ActionResult HSGNRSDT01_INSERT_DIE(List<TXN_HSG_NRSRY> TXN_HSG_NRSRY)
        {
            try
            {
                foreach (TXN_HSG_NRSRY field in TXN_HSG_NRSRY)
                {
                    // CHECK DUPLICATE THE DATA
                    TXN_HSG_NRSRY check_duplicate = hsg_db.TXN_HSG_NRSRY.Where(s
                                            => s.SITE_ID == field.SITE_ID
                                            && s.HSG_ID == field.HSG_ID
                                            && s.TXN_DT == field.TXN_DT
                                            && s.GEN == field.GEN)
                                            .FirstOrDefault();

                    // The guard tests all six totals, but DSCRD_*, SALE_TOT, TFR_QTY and HSG_DST
                    // are not copied. They stay unset on insert and unchanged on update.
                    if (check_duplicate == null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        TXN_HSG_NRSRY map = new TXN_HSG_NRSRY();

                        map.USER_ID = 1;
                        map.SITE_ID = field.SITE_ID;
                        map.HSG_ID = field.HSG_ID;
                        map.TXN_DT = field.TXN_DT;
                        map.RCRD_DT = DateTime.Now;

                        map.GEN = field.GEN;
                        map.NEW_ARRV_QTY = field.NEW_ARRV_QTY;
                        
                        // DIED_TOT is taken as posted; it is not summed here from the DIED_*
                        // columns.
                        map.DIED_TOT = field.DIED_TOT;
                        map.NET_AMT = field.NET_AMT;

                        map.DIED_1_BRT = field.DIED_1_BRT;
                        map.DIED_2_COCH = field.DIED_2_COCH;
                        map.DIED_3_DRRHA = field.DIED_3_DRRHA;
                        map.DIED_4_LEG = field.DIED_4_LEG;
                        map.DIED_5_SKIN = field.DIED_5_SKIN;
                        map.DIED_6_RED = field.DIED_6_RED;
                        map.DIED_7_TET = field.DIED_7_TET;
                        map.DIED_8_SLIM = field.DIED_8_SLIM;
                        map.DIED_9_JNDCE = field.DIED_9_JNDCE;
                        map.DIED_10_ASCS = field.DIED_10_ASCS;
                        map.DIED_11_HER = field.DIED_11_HER;
                        map.DIED_12_OTHR = field.DIED_12_OTHR;

                        map.UDT_USR_ID = 999;
                        map.UDT_DT = DateTime.Now;

                        hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else if (check_duplicate != null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        // Because only these columns change, DSCRD values saved earlier for the
                        // same key survive a save from this action.
                        check_duplicate.RCRD_DT = DateTime.Now;

                        check_duplicate.GEN = field.GEN;
                        check_duplicate.NEW_ARRV_QTY = field.NEW_ARRV_QTY;

                        check_duplicate.DIED_TOT = field.DIED_TOT;
                        check_duplicate.NET_AMT = field.NET_AMT;

                        check_duplicate.DIED_1_BRT = field.DIED_1_BRT;
                        check_duplicate.DIED_2_COCH = field.DIED_2_COCH;
                        check_duplicate.DIED_3_DRRHA = field.DIED_3_DRRHA;
                        check_duplicate.DIED_4_LEG = field.DIED_4_LEG;
                        check_duplicate.DIED_5_SKIN = field.DIED_5_SKIN;
                        check_duplicate.DIED_6_RED = field.DIED_6_RED;
                        check_duplicate.DIED_7_TET = field.DIED_7_TET;
                        check_duplicate.DIED_8_SLIM = field.DIED_8_SLIM;
                        check_duplicate.DIED_9_JNDCE = field.DIED_9_JNDCE;
                        check_duplicate.DIED_10_ASCS = field.DIED_10_ASCS;
                        check_duplicate.DIED_11_HER = field.DIED_11_HER;
                        check_duplicate.DIED_12_OTHR = field.DIED_12_OTHR;

                        check_duplicate.UDT_USR_ID = 999;
                        check_duplicate.UDT_DT = DateTime.Now;

                        hsg_db.Entry(check_duplicate).State = System.Data.Entity.EntityState.Modified;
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
        /// Mirrors HSGNRSDT01_INSERT_DIE for the DSCRD columns, with the same key and the same
        /// six-total guard.
        /// </summary>
        [HttpPost]
        public ActionResult HSGNRSDT01_INSERT_DSC(List<TXN_HSG_NRSRY> TXN_HSG_NRSRY)
        {
            try
            {
                foreach (TXN_HSG_NRSRY field in TXN_HSG_NRSRY)
                {
                    // CHECK DUPLICATE THE DATA
                    TXN_HSG_NRSRY check_duplicate = hsg_db.TXN_HSG_NRSRY.Where(s
                                            => s.SITE_ID == field.SITE_ID
                                            && s.HSG_ID == field.HSG_ID
                                            && s.TXN_DT == field.TXN_DT
                                            && s.GEN == field.GEN)
                                            .FirstOrDefault();

                    if (check_duplicate == null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        TXN_HSG_NRSRY map = new TXN_HSG_NRSRY();

                        map.USER_ID = 1;
                        map.SITE_ID = field.SITE_ID;
                        map.HSG_ID = field.HSG_ID;
                        map.TXN_DT = field.TXN_DT;
                        map.RCRD_DT = DateTime.Now;

                        map.GEN = field.GEN;
                        map.NEW_ARRV_QTY = field.NEW_ARRV_QTY;

                        // DIED_TOT and DIED_* are not written here, so this action and the DIE
                        // action can each fill their own part of the same row without clearing the
                        // other's part.
                        map.DSCRD_TOT = field.DSCRD_TOT;
                        map.NET_AMT = field.NET_AMT;

                        map.DSCRD_1_BRT = field.DSCRD_1_BRT;
                        map.DSCRD_2_COCH = field.DSCRD_2_COCH;
                        map.DSCRD_3_DRRHA = field.DSCRD_3_DRRHA;
                        map.DSCRD_4_LEG = field.DSCRD_4_LEG;
                        map.DSCRD_5_SKIN = field.DSCRD_5_SKIN;
                        map.DSCRD_6_RED = field.DSCRD_6_RED;
                        map.DSCRD_7_TET = field.DSCRD_7_TET;
                        map.DSCRD_8_SLIM = field.DSCRD_8_SLIM;
                        map.DSCRD_9_JNDCE = field.DSCRD_9_JNDCE;
                        map.DSCRD_10_ASCS = field.DSCRD_10_ASCS;
                        map.DSCRD_11_HER = field.DSCRD_11_HER;
                        map.DSCRD_12_OTHR = field.DSCRD_12_OTHR;

                        map.UDT_USR_ID = 999;
                        map.UDT_DT = DateTime.Now;

                        hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else if (check_duplicate != null && (field.NET_AMT > 0 || field.NEW_ARRV_QTY > 0 || field.DIED_TOT > 0 || field.DSCRD_TOT > 0 || field.SALE_TOT > 0 || field.TFR_QTY > 0))
                    {
                        // The update leaves DIED_*, SALE_TOT, TFR_QTY and HSG_DST as stored.
                        check_duplicate.RCRD_DT = DateTime.Now;

                        check_duplicate.GEN = field.GEN;
                        check_duplicate.NEW_ARRV_QTY = field.NEW_ARRV_QTY;

                        check_duplicate.DSCRD_TOT = field.DSCRD_TOT;
                        check_duplicate.NET_AMT = field.NET_AMT;

                        check_duplicate.DSCRD_1_BRT = field.DSCRD_1_BRT;
                        check_duplicate.DSCRD_2_COCH = field.DSCRD_2_COCH;
                        check_duplicate.DSCRD_3_DRRHA = field.DSCRD_3_DRRHA;
                        check_duplicate.DSCRD_4_LEG = field.DSCRD_4_LEG;
                        check_duplicate.DSCRD_5_SKIN = field.DSCRD_5_SKIN;
                        check_duplicate.DSCRD_6_RED = field.DSCRD_6_RED;
                        check_duplicate.DSCRD_7_TET = field.DSCRD_7_TET;
                        check_duplicate.DSCRD_8_SLIM = field.DSCRD_8_SLIM;
                        check_duplicate.DSCRD_9_JNDCE = field.DSCRD_9_JNDCE;
                        check_duplicate.DSCRD_10_ASCS = field.DSCRD_10_ASCS;
                        check_duplicate.DSCRD_11_HER = field.DSCRD_11_HER;
                        check_duplicate.DSCRD_12_OTHR = field.DSCRD_12_OTHR;

                        check_duplicate.UDT_USR_ID = 999;
                        check_duplicate.UDT_DT = DateTime.Now;

                        hsg_db.Entry(check_duplicate).State = System.Data.Entity.EntityState.Modified;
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

        [HttpPost]
        public ActionResult HSGNRSDT01_INSERT_HLT(List<HSG_ALL_HLT_CHK> HSG_ALL_HLT_CHK)
        {
            try
            {
                // Unlike INSERT, this action does not filter the posted checks by SITE_ID_ACCESS.
                if (HSG_ALL_HLT_CHK != null)
                {
                    foreach (HSG_ALL_HLT_CHK field in HSG_ALL_HLT_CHK)
                    {
                        HSG_ALL_HLT_CHK check_dup = hsg_db.HSG_ALL_HLT_CHK.Where(s
                                                            => s.SITE_ID == field.SITE_ID
                                                            && s.HSG_ID == field.HSG_ID
                                                            && s.HLT_CHK_DT == field.HLT_CHK_DT)
                                                            .FirstOrDefault();

                        // Here any non-null CAUS value is enough to insert, so a check with every
                        // flag at 0 is stored, while INSERT would skip it. The update branch still
                        // overwrites unconditionally.
                        if (check_dup == null && (field.CAUS_1 != null || field.CAUS_2 != null || field.CAUS_3 != null || field.CAUS_4 != null || field.CAUS_5 != null))
                        {
                            HSG_ALL_HLT_CHK map = new HSG_ALL_HLT_CHK();

                            map.USR_ID = 1;
                            map.RCRD_DT = DateTime.Now;

                            map.HLT_CHK_DT = field.HLT_CHK_DT;
                            map.SITE_ID = field.SITE_ID;
                            map.HSG_ID = field.HSG_ID;
                            map.CAUS_1 = field.CAUS_1;
                            map.CAUS_2 = field.CAUS_2;
                            map.CAUS_3 = field.CAUS_3;
                            map.CAUS_4 = field.CAUS_4;
                            map.CAUS_5 = field.CAUS_5;

                            hsg_db.Entry(map).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else if (check_dup != null)
                        {
                            check_dup.USR_ID = 1;
                            check_dup.RCRD_DT = DateTime.Now;

                            check_dup.HLT_CHK_DT = field.HLT_CHK_DT;
                            check_dup.SITE_ID = field.SITE_ID;
                            check_dup.HSG_ID = field.HSG_ID;
                            check_dup.CAUS_1 = field.CAUS_1;
                            check_dup.CAUS_2 = field.CAUS_2;
                            check_dup.CAUS_3 = field.CAUS_3;
                            check_dup.CAUS_4 = field.CAUS_4;
                            check_dup.CAUS_5 = field.CAUS_5;

                            hsg_db.Entry(check_dup).State = System.Data.Entity.EntityState.Modified;
                            // Each check is committed on its own, so a repeated key later in the
                            // list updates the row that was just inserted.
                            hsg_db.SaveChanges();

                        }

                    }
                }

                // Returns the same empty JSON string as the other save actions.
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
