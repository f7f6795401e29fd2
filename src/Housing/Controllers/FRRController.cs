/*
 * Backs a daily housing report page and its data calls, using the controller's mas_db and hsg_db
 * contexts. The page action fills ViewBag with site, housing and company lists. The select action
 * turns the chosen sites, housings and date into strings for GET_HSG_FRR and returns the rows as
 * JSON. The insert action upserts posted rows into TXN_HSG_FRRW and HSG_TEMP_HMD, matched on site,
 * housing and transaction date. A detail action returns one active row from
 * V_HSGFRRDT01_BRDR_LIST.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    [SessionTimeout]
    public partial class FRRController : Controller
    {
        //動態反報表

        public ActionResult HSGFRRDT01(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            // With no date given, the view gets the current moment minus one day, time of day
            // included, so yesterday is preselected.
            ViewBag.searchDate = searchDate == null ? DateTime.Now.AddDays(-1) : searchDate;

            // Only sites listed in SITE_ID_ACCESS are offered, so the site picker matches what the
            // select action will return.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            // Only housings whose HSG_TP_CODE is "B" are offered; the site filter is not applied
            // to this list.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "B").ToList();
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();

            return View();
        }

        /// <summary>
        /// Returns report rows as JSON for the page's grid, read with GET requests.
        /// </summary>
        public ActionResult HSGFRRDT01_SELECT(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {

            try
            {
                // A filter left unset is passed to GET_HSG_FRR as an empty string.
                string siteId_where = "";
                string houseId_where = "";
                string date_where = "";

                //查詢條件SiteId
                if (searchSiteId != null)
                {
                    // Site ids are joined into one comma-separated string, e.g. {"A","B"} becomes
                    // "A,B"; an empty array also yields an empty string.
                    siteId_where = string.Join(",", searchSiteId);
                }
                //查詢條件HouseId
                if (searchHousingId != null)
                {
                    houseId_where = string.Join(",", searchHousingId);
                }
                //查詢條件日期
                if (!string.IsNullOrEmpty(searchDate.ToString()))
                {
                    // A null date gives an empty ToString, so date_where stays empty; otherwise
                    // the date is sent as year-month-day with two-digit month and day, without
                    // time.
                    date_where = string.Format("{0:yyyy-MM-dd}", searchDate);
                }

                // Rows are filtered again by SITE_ID_ACCESS after the call, then ordered by HSG_ID
                // and, within a housing, by ORDER_NO.
                var HSGFRRDT01 = hsg_db.GET_HSG_FRR(siteId_where, houseId_where, date_where).Where(b => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(b.SITE_ID)).OrderBy(b => b.HSG_ID).ThenBy(c => c.ORDER_NO).ToList();

                return Json(new { data = HSGFRRDT01 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                // The bare throw rethrows with the original stack trace, so callers see the same
                // error as without the try.
                throw;
            }
        }

        /// <summary>
        /// Saves two posted lists; either may be null, and a null list is skipped.
        /// </summary>
        [HttpPost]
        public ActionResult HSGFRRDT01_INSERT(List<TXN_HSG_FRRW> TXN_HSG_FRRW, List<HSG_TEMP_HMD> HSG_TEMP_HMD)
        {
            try
            {
                if (TXN_HSG_FRRW != null)
                {
                    // Rows for sites outside SITE_ID_ACCESS are dropped without any error.
                    foreach (var field in TXN_HSG_FRRW.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        //判斷凈水耗用為0時不添加
                        if (0 < field.NET_QTY)
                        {
                            //判斷當天是否有添加過了
                            var q1 = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == field.GND && s.TXN_DT == field.TXN_DT).FirstOrDefault();

                            //如果沒有當前進紙時間的數據就添加
                            if (q1 == null)
                            {
                                WelnoMex.Areas.Housing.Models.TXN_HSG_FRRW hg_Frrw = new WelnoMex.Areas.Housing.Models.TXN_HSG_FRRW();

                                // USR_ID and UDT_USR_ID are always written as 1, not taken from
                                // the session.
                                hg_Frrw.USR_ID = 1;
                                hg_Frrw.SITE_ID = field.SITE_ID;
                                hg_Frrw.HSG_ID = field.HSG_ID;
                                hg_Frrw.TXN_DT = field.TXN_DT;
                                hg_Frrw.RCRD_DT = DateTime.Now;
                                hg_Frrw.GND = field.GND;
                                hg_Frrw.FROM_HSG_MATE_QTY = field.FROM_HSG_MATE_QTY;
                                hg_Frrw.FRRW_QTY = field.FRRW_QTY;
                                hg_Frrw.BRN_NET_QTY = field.BRN_NET_QTY;
                                hg_Frrw.WN_QTY = field.WN_QTY;
                                hg_Frrw.NET_QTY = field.NET_QTY;

                                hg_Frrw.UDT_USR_ID = 1;
                                hg_Frrw.UDT_DT = DateTime.Now;
                                hsg_db.Entry(hg_Frrw).State = System.Data.Entity.EntityState.Added;
                                // SaveChanges runs once per row, so rows saved before a failing
                                // row stay committed when the exception propagates.
                                hsg_db.SaveChanges();
                            }
                            //如果有就修改
                            else
                            {
                                // An existing row only gets NET_QTY and the audit fields updated;
                                // the other posted quantities such as FRRW_QTY and WN_QTY are
                                // ignored on update.
                                q1.USR_ID = 1;
                                q1.SITE_ID = field.SITE_ID;
                                q1.HSG_ID = field.HSG_ID;
                                q1.TXN_DT = field.TXN_DT;
                                q1.NET_QTY = field.NET_QTY;

                                q1.UDT_USR_ID = 1;
                                q1.UDT_DT = DateTime.Now;
                                hsg_db.Entry(q1).State = System.Data.Entity.EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }

                if (HSG_TEMP_HMD != null)
                {
                    // Unlike the list above, these rows are saved regardless of any quantity
                    // value.
                    foreach (var field in HSG_TEMP_HMD.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        //判斷當天是否有添加過了
                        var q1 = hsg_db.HSG_TEMP_HMD.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.TXN_DT == field.TXN_DT).FirstOrDefault();

                        //如果沒有當前補給時間的數據就添加
                        if (q1 == null)
                        {
                            WelnoMex.Areas.Housing.Models.HSG_TEMP_HMD hSG_TEMP_HMD = new WelnoMex.Areas.Housing.Models.HSG_TEMP_HMD();
                            hSG_TEMP_HMD.SITE_ID = field.SITE_ID;
                            hSG_TEMP_HMD.HSG_ID = field.HSG_ID;
                            hSG_TEMP_HMD.TXN_DT = field.TXN_DT;
                            hSG_TEMP_HMD.RCRD_DT = DateTime.Now;
                            hSG_TEMP_HMD.TEMP_MNNG = field.TEMP_MNNG;
                            hSG_TEMP_HMD.TEMP_EVNNG = field.TEMP_EVNNG;
                            hSG_TEMP_HMD.TEMP_AVG = field.TEMP_AVG;
                            hSG_TEMP_HMD.HMD_MNNG = field.HMD_MNNG;
                            hSG_TEMP_HMD.HMD_EVNNG = field.HMD_EVNNG;
                            hSG_TEMP_HMD.HMD_AVG = field.HMD_AVG;

                            hsg_db.Entry(hSG_TEMP_HMD).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        //如果有就修改
                        else if (q1 != null)
                        {
                            // The key fields are rewritten with the same values used to find the
                            // row, so they do not actually change.
                            q1.SITE_ID = field.SITE_ID;
                            q1.HSG_ID = field.HSG_ID;
                            q1.TXN_DT = field.TXN_DT;
                            q1.RCRD_DT = DateTime.Now;

                            // A null posted value keeps the stored one, so posting only a morning
                            // reading leaves an earlier evening reading and average in place.
                            q1.TEMP_MNNG = field.TEMP_MNNG == null ? q1.TEMP_MNNG : field.TEMP_MNNG;
                            q1.TEMP_EVNNG = field.TEMP_EVNNG == null ? q1.TEMP_EVNNG : field.TEMP_EVNNG;
                            q1.TEMP_AVG = field.TEMP_AVG  == null ? q1.TEMP_AVG : field.TEMP_AVG;
                            q1.HMD_MNNG = field.HMD_MNNG == null ? q1.HMD_MNNG : field.HMD_MNNG;
                            q1.HMD_EVNNG = field.HMD_EVNNG == null ? q1.HMD_EVNNG : field.HMD_EVNNG;
                            q1.HMD_AVG = field.HMD_AVG == null ? q1.HMD_AVG : field.HMD_AVG;

                            hsg_db.Entry(q1).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }
                // An empty JSON string signals success; any failure surfaces as an exception
                // instead.
                return Json("");
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //撈移動單詳細資訊
        public ActionResult HSGFRRDT01_BRDR_MVMT_DETAIL(string SITE_ID, string HSG_ID, string BRDR_ID)
        {

            try
            {
                // Only rows with ACTV_ST equal to 0 are considered; when none match, data is null
                // in the response.
                var HSGFRRDT01 = hsg_db.V_HSGFRRDT01_BRDR_LIST.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.ACTV_ST == 0).FirstOrDefault();

                return Json(new { data = HSGFRRDT01 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw;
            }
        }
    }
}
