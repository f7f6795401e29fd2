/*
 * Serves a page of daily TXN_HSG_BRDR_M records and the JSON that fills it. HSGBRDDT01 renders the
 * view with the search values echoed back, plus lists of sites and of houses whose HSG_TP_CODE is
 * "A" for the filters. HSGBRDDT01_SELECT applies those same three filters to the table and returns
 * the matching rows.
 */
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public class BRDController : Controller
    {
        #region Models
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();
        #endregion

        #region HSGBRDDT01
        public ActionResult HSGBRDDT01(
            string[] searchSiteId
            , string[] searchHousingId
            , DateTime? searchDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            // When no date is sent, the page defaults to the previous day, so a request on the
            // 10th shows the 9th.
            ViewBag.searchDate = searchDate ?? DateTime.Now.AddDays(-1);
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "A").ToList();
            return View();
        }
        public ActionResult HSGBRDDT01_SELECT(
            string[] searchSiteId
            , string[] searchHousingId
            , DateTime? searchDate)
        {
            try
            {
                // The rows of TXN_HSG_BRDR_M on the chosen sites and houses (all when none is
                // chosen) for the day of searchDate (every day when no date is sent).
                var rows = hsg_db.TXN_HSG_BRDR_M.AsQueryable();
                // A null or empty array adds no filter instead of matching nothing; Contains on an
                // array becomes an SQL IN list.
                if (searchSiteId != null && searchSiteId.Length > 0)
                    rows = rows.Where(s => searchSiteId.Contains(s.SITE_ID));
                if (searchHousingId != null && searchHousingId.Length > 0)
                    rows = rows.Where(s => searchHousingId.Contains(s.HSG_ID));
                if (searchDate != null)
                {
                    // The half-open range covers the whole calendar day whatever time searchDate
                    // carries, so 9th 15:30 gives 9th 00:00 up to 10th 00:00, and it keeps the
                    // comparison in the database.
                    DateTime day = searchDate.Value.Date, next = day.AddDays(1);
                    rows = rows.Where(s => s.TXN_DT >= day && s.TXN_DT < next);
                }
                // UK_KEY, HSG_RPLCMT_SK, BALANCE_QTY and the temperature and humidity fields are
                // constants, so every row carries them as empty strings or zeros; the query runs
                // at ToList.
                var model = rows
                    .Select(data => new
                    {
                        UK_KEY = "",
                        HSG_RPLCMT_SK = "",
                        USR_ID = data.USR_ID,
                        TXN_DT = data.TXN_DT,
                        RCRD_DT = data.RCRD_DT,
                        SITE_ID = data.SITE_ID,
                        HSG_ID = data.HSG_ID,
                        BRDR_TP = data.BRDR_TP,

                        NEW_ARRV_DT = data.NEW_ARRV_DT,
                        BALANCE_QTY = 0,
                        NEW_ARRV_QTY = data.NEW_ARRV_QTY,
                        TFR_QTY = data.TFR_QTY,
                        RCV_QTY = data.RCV_QTY,
                        DIED_TOT = data.DIED_TOT,
                        DSCRD_TOT = data.DSCRD_TOT,
                        BRDR_SALE_TOT = data.BRDR_SALE_TOT,
                        NET_QTY = data.NET_QTY,

                        TEMP_MNNG = 0,
                        TEMP_EVNNG = 0,
                        TEMP_AVG = 0,
                        HMD_MNNG = 0,
                        HMD_EVNNG = 0,
                        HMD_AVG = 0
                    })
                    .ToList();
                // AllowGet lets the page fetch this by HTTP GET; the rows sit under a data
                // property.
                return Json(new { data = model }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Any query failure propagates with its original stack trace.
                throw;
            }
        }
        #endregion
    }
}
