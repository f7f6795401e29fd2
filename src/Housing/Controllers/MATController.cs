/*
 * Serves a housing screen that shows, filters and saves daily material quantities and temperature
 * and humidity readings. HSGMATDT01 renders the page with lookup lists, HSGMATDT01_SELECT feeds
 * its grid with JSON, HSGMATDT01_INSERT writes the grid's edits back, and
 * HSGMATDT01_BRDR_MVMT_DETAIL returns one row from a list view. Every read and write is limited to
 * site IDs contained in SessionTimeoutAttribute.SITE_ID_ACCESS, so sites outside that collection
 * are neither shown nor saved. Lookup data comes from mas_db, and transaction data from hsg_db.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;

namespace WelnoMex.Areas.Housing.Controllers
{
    [SessionTimeout]
    public partial class MATController : Controller
    {
        // GET: Housing/MAT

        #region Land and Construction Details

        public ActionResult HSGMATDT01(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            // With no date given, the page opens on the day before the current local time.
            ViewBag.searchDate = searchDate != null ? searchDate : DateTime.Now.AddDays(-1);
            // Only sites whose SITE_ID appears in SITE_ID_ACCESS are offered in the site picker.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "A").ToList();
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();

            return View();
        }

        /// AJAX: GET: HSGMATDT01_SELECT  
        public ActionResult HSGMATDT01_SELECT(string[] searchSiteId, string[] searchHousingId, DateTime? searchDate)
        {

            try
            {
                // Each filter starts as an empty string, so a missing filter is still passed to
                // GET_HSG_MAT as "" rather than as null.
                string siteIdSearch = "";
                string housingIdSearch = "";
                string dateSearch = "";
                if (searchSiteId != null)
                {
                    // Multiple selections are flattened into one comma-separated argument, for
                    // example ["S1","S2"] becomes "S1,S2".
                    siteIdSearch = String.Join(",", searchSiteId);
                }
                if (searchHousingId != null)
                {
                    housingIdSearch = String.Join(",", searchHousingId);
                }
                // A null DateTime? gives an empty ToString(), so this branch runs only when a date
                // was actually supplied; the date is then sent in yyyy-MM-dd form without a time
                // part.
                if (!String.IsNullOrEmpty(searchDate.ToString()))
                {
                    dateSearch = String.Format("{0:yyyy-MM-dd}", searchDate);
                }

                // The site-access filter is applied again to the rows GET_HSG_MAT returns, and the
                // rows are ordered by HSG_ID and then ORDER_NO, which fixes the row order the grid
                // receives.
                var MAT = hsg_db.GET_HSG_MAT(siteIdSearch, housingIdSearch, dateSearch).Where(b => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(b.SITE_ID)).OrderBy(b => b.HSG_ID).ThenBy(c => c.ORDER_NO).ToList();

                return Json(new { data = MAT }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult HSGMATDT01_INSERT(List<TXN_HSG_MATE> TXN_HSG_MATE, List<HSG_TEMP_HMD> HSG_TEMP_HMD)
        {
            try
            {
                if (TXN_HSG_MATE != null)
                {
                    foreach (var item in TXN_HSG_MATE.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        // Rows whose NET_QTY is not above zero are skipped entirely, so they
                        // neither create nor change a stored record.
                        if (item.NET_QTY > 0)
                        {
                            // An existing record is matched on SITE_ID, HSG_ID, GND and TXN_DT
                            // together, and only the first match is used.
                            var HSG_MAT = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID &&
                                                                       s.HSG_ID == item.HSG_ID &&
                                                                       s.GND == item.GND &&
                                                                       s.TXN_DT == item.TXN_DT).FirstOrDefault();

                            if (HSG_MAT == null)
                            {
                                var dataRow = new TXN_HSG_MATE();
                                dataRow.USR_ID = 1;
                                dataRow.SITE_ID = item.SITE_ID;
                                dataRow.HSG_ID = item.HSG_ID;
                                dataRow.TXN_DT = item.TXN_DT;
                                // RCRD_DT is set only when the row is created; the update branch
                                // below leaves the stored value in place.
                                dataRow.RCRD_DT = DateTime.Now;
                                dataRow.GND = item.GND;
                                dataRow.FM_FRRW_QTY = item.FM_FRRW_QTY;
                                dataRow.FM_RPLCMT_QTY = item.FM_RPLCMT_QTY;
                                dataRow.NET_QTY = item.NET_QTY;
                                dataRow.UDT_USR_ID = 1;
                                dataRow.UDT_DT = DateTime.Now;
                                hsg_db.Entry(dataRow).State = EntityState.Added;
                                // Each row is saved on its own, so if a later row throws, the rows
                                // saved before it stay committed.
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                // Incoming quantities overwrite the stored ones even when they are
                                // null, unlike the temperature and humidity update further down.
                                HSG_MAT.USR_ID = 1;
                                HSG_MAT.SITE_ID = item.SITE_ID;
                                HSG_MAT.HSG_ID = item.HSG_ID;
                                HSG_MAT.TXN_DT = item.TXN_DT;
                                HSG_MAT.FM_FRRW_QTY = item.FM_FRRW_QTY;
                                HSG_MAT.FM_RPLCMT_QTY = item.FM_RPLCMT_QTY;
                                HSG_MAT.NET_QTY = item.NET_QTY;
                                HSG_MAT.UDT_USR_ID = 1;
                                HSG_MAT.UDT_DT = DateTime.Now;
                                hsg_db.Entry(HSG_MAT).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }

                    }
                }

                if (HSG_TEMP_HMD != null)
                {
                    foreach (var row in HSG_TEMP_HMD.Where(f => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(f.SITE_ID)))
                    {
                        // Temperature and humidity rows are keyed on SITE_ID, HSG_ID and TXN_DT
                        // only, so each site, house and day has at most one reading that this
                        // method updates.
                        var HSG_TEMP_HMD_ROW = hsg_db.HSG_TEMP_HMD.Where(s => s.SITE_ID == row.SITE_ID &&
                                                                           s.HSG_ID == row.HSG_ID &&
                                                                           s.TXN_DT == row.TXN_DT).FirstOrDefault();

                        if (HSG_TEMP_HMD_ROW == null)
                        {
                            var dataRow = new HSG_TEMP_HMD();
                            dataRow.SITE_ID = row.SITE_ID;
                            dataRow.HSG_ID = row.HSG_ID;
                            dataRow.TXN_DT = row.TXN_DT;
                            dataRow.RCRD_DT = DateTime.Now;
                            dataRow.TEMP_MNNG = row.TEMP_MNNG;
                            dataRow.TEMP_EVNNG = row.TEMP_EVNNG;
                            dataRow.TEMP_AVG = row.TEMP_AVG;
                            dataRow.HMD_MNNG = row.HMD_MNNG;
                            dataRow.HMD_EVNNG = row.HMD_EVNNG;
                            dataRow.HMD_AVG = row.HMD_AVG;
                            hsg_db.Entry(dataRow).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else if (HSG_TEMP_HMD_ROW != null)
                        {
                            HSG_TEMP_HMD_ROW.SITE_ID = row.SITE_ID;
                            HSG_TEMP_HMD_ROW.HSG_ID = row.HSG_ID;
                            HSG_TEMP_HMD_ROW.TXN_DT = row.TXN_DT;
                            HSG_TEMP_HMD_ROW.RCRD_DT = DateTime.Now;
                            // A null incoming reading keeps the stored value, so a partial post,
                            // such as morning values only, doesn't blank the evening values;
                            // RCRD_DT, however, is refreshed on every update here.
                            HSG_TEMP_HMD_ROW.TEMP_MNNG = row.TEMP_MNNG != null ? row.TEMP_MNNG : HSG_TEMP_HMD_ROW.TEMP_MNNG;
                            HSG_TEMP_HMD_ROW.TEMP_EVNNG = row.TEMP_EVNNG != null ? row.TEMP_EVNNG : HSG_TEMP_HMD_ROW.TEMP_EVNNG;
                            HSG_TEMP_HMD_ROW.TEMP_AVG = row.TEMP_AVG != null ? row.TEMP_AVG : HSG_TEMP_HMD_ROW.TEMP_AVG;
                            HSG_TEMP_HMD_ROW.HMD_MNNG = row.HMD_MNNG != null ? row.HMD_MNNG : HSG_TEMP_HMD_ROW.HMD_MNNG;
                            HSG_TEMP_HMD_ROW.HMD_EVNNG = row.HMD_EVNNG != null ? row.HMD_EVNNG : HSG_TEMP_HMD_ROW.HMD_EVNNG;
                            HSG_TEMP_HMD_ROW.HMD_AVG = row.HMD_AVG != null ? row.HMD_AVG : HSG_TEMP_HMD_ROW.HMD_AVG;
                            hsg_db.Entry(HSG_TEMP_HMD_ROW).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                // The caller receives only an empty JSON string on success; any failure surfaces
                // as an exception from the rethrow below.
                return Json("");
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public ActionResult HSGMATDT01_BRDR_MVMT_DETAIL(string SITE_ID, string HSG_ID, string BRDR_ID)
        {
            try
            {
                // Only rows with ACTV_ST equal to 0 are considered; when none match, the response
                // carries data as null.
                var result = hsg_db.V_HSGMATDT01_BRDR_LIST.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.ACTV_ST == 0).FirstOrDefault();

                return Json(new { data = result}, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        #endregion
    }
}
