/*
 * Serves the depreciation screen. The page action loads site, housing-type and depreciation lists
 * into ViewBag and echoes the search values back. The select action turns those same search values
 * into a filtered query over V_DEPRECIATE and returns the rows as JSON. The insert action creates
 * or updates BRDR_DPRC rows from a posted list. Both database contexts live as long as the
 * controller, are shared by every action, and are released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Depreciation.Models;
using WelnoMex.Areas.Master.Models;
using Microsoft.Ajax.Utilities;

namespace WelnoMex.Areas.Depreciation.Controllers
{
    public class DPCController : Controller
    {
        /// <summary>
        /// Master data context; the actions here only read site and housing-type lists from it.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        /// <summary>
        /// Depreciation context, used both to read the V_DEPRECIATE view and to write BRDR_DPRC
        /// rows.
        /// </summary>
        FIS_DPC_DBEntities dpc_db = new FIS_DPC_DBEntities();

        public ActionResult CALDPCDT01(
            string searchDocNo, 
            string searchSiteId, 
            string searchHousingTypeCode, 
            string searchBreeder, 
            string searchType, 
            string searchFromBrdrId, 
            string searchToBrdrId, 
            string searchStatus)
        {
            // Echoes each search value to the view so the filter controls keep what the user
            // picked.
            ViewBag.searchDocNo = searchDocNo;
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingTypeCode = searchHousingTypeCode;
            ViewBag.searchBreeder = searchBreeder;
            ViewBag.searchType = searchType;
            ViewBag.searchFromBrdrId = searchFromBrdrId;
            ViewBag.searchToBrdrId = searchToBrdrId;
            ViewBag.searchStatus = searchStatus;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            // DistinctBy runs in memory over the whole MAS_HSG table and keeps one row per
            // HSG_TP_NM, so a type name shared by several housing rows appears once in the list.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.DistinctBy(hsg => hsg.HSG_TP_NM).ToList();
            // Sorted by the six characters of BRDR_DPRC_CODE that start at index 2, not by the
            // full code.
            ViewBag.V_DEPRECIATE = dpc_db.V_DEPRECIATE.OrderBy(dpc => dpc.BRDR_DPRC_CODE.Substring(2, 6)).ToList();

            return View();
        }

        public ActionResult CALDPCDT01_SELECT(
            string searchDocNo, 
            string searchSiteId, 
            string searchHousingTypeCode, 
            string searchBreeder, 
            string searchType, 
            string searchFromBrdrId, 
            string searchToBrdrId, 
            string searchStatus)
        {
            try
            {
                // WHERE 1=1 lets every optional filter below be appended the same way as " AND
                // ...". Values are sent as SqlParameters, and only fixed SQL text is concatenated.
                string sqlCmd = "SELECT * FROM V_DEPRECIATE WHERE 1=1";
                var parameters = new List<object>();

                // An empty value or the literal "ALL" means no filter on that column; the same
                // rule applies to each filter below.
                if(!String.IsNullOrEmpty(searchDocNo) && searchDocNo != "ALL")
                {
                    sqlCmd += " AND DOC_NO = @searchDocNo";
                    parameters.Add(new SqlParameter("@searchDocNo", searchDocNo));
                }

                if (!String.IsNullOrEmpty(searchSiteId) && searchSiteId != "ALL")
                {
                    sqlCmd += " AND SITE_ID = @searchSiteId";
                    parameters.Add(new SqlParameter("@searchSiteId", searchSiteId));
                }

                if (!String.IsNullOrEmpty(searchHousingTypeCode) && searchHousingTypeCode != "ALL")
                {
                    sqlCmd += " AND HSG_TP_CODE = @searchHousingTypeCode";
                    parameters.Add(new SqlParameter("@searchHousingTypeCode", searchHousingTypeCode));
                }

                if (!String.IsNullOrEmpty(searchBreeder) && searchBreeder != "ALL")
                {
                    sqlCmd += " AND BRDR_ID = @searchBreeder";
                    parameters.Add(new SqlParameter("@searchBreeder", searchBreeder));
                }

                if (!String.IsNullOrEmpty(searchType) && searchType != "ALL")
                {
                    sqlCmd += " AND BRDR_TP = @searchType";
                    parameters.Add(new SqlParameter("@searchType", searchType));
                }

                // The code range applies only when both ends are given, so a lone from or to value
                // is ignored. BETWEEN includes both ends, so from X01 to X03 returns X01, X02 and
                // X03.
                if (!String.IsNullOrEmpty(searchFromBrdrId) &&
                    searchFromBrdrId != "ALL" &&
                    !String.IsNullOrEmpty(searchToBrdrId) &&
                    searchToBrdrId != "ALL")
                {
                    sqlCmd += " AND BRDR_DPRC_CODE BETWEEN @searchFromBrdrId AND @searchToBrdrId";
                    parameters.Add(new SqlParameter("@searchFromBrdrId", searchFromBrdrId));
                    parameters.Add(new SqlParameter("@searchToBrdrId", searchToBrdrId));
                }

                if (!String.IsNullOrEmpty(searchStatus) && searchStatus != "ALL")
                {
                    // Status N also returns rows with ST 'A' whose CRT_DT falls on today's
                    // calendar date, so records created today are listed with the new ones. Any
                    // other status matches only rows created before today (DATEDIFF greater than
                    // 0).
                    if(searchStatus == "N")
                    {
                        sqlCmd += " AND (ST = @searchStatus OR ((ST = 'A' AND DATEDIFF(DAY, CRT_DT, GETDATE()) = 0) AND (DATEPART(hour, GETDATE()) <= 23 AND DATEPART(MINUTE, GETDATE()) <= 59)))";
                    }
                    else
                    {
                        sqlCmd += " AND ST = @searchStatus AND (DATEDIFF(DAY, CRT_DT, GETDATE()) > 0)";
                    }
                    parameters.Add(new SqlParameter("@searchStatus", searchStatus));
                }

                // SqlQuery does not run here; the rows are read when the JsonResult is serialized
                // after the action returns.
                var result = dpc_db.V_DEPRECIATE.SqlQuery(sqlCmd, parameters.ToArray());

                // Json without JsonRequestBehavior.AllowGet refuses GET requests, so callers must
                // POST to get data.
                return Json(new { data = result });
            }
            catch (Exception)
            {

                throw;
            }
        }

        [HttpPost]
        public ActionResult CALDPCDT01_INSERT(List<BRDR_DPRC> BRDR_DPRC)
        {
            try
            {
                foreach(var field in BRDR_DPRC)
                {
                    // Looks up an existing row by the composite key. If the same key appears twice
                    // in one list, the second entry finds the row saved by the first and updates
                    // it.
                    var dprc = dpc_db.BRDR_DPRC.Where(dp => dp.BRDR_ID == field.BRDR_ID && dp.BRDR_DPRC_CODE == field.BRDR_DPRC_CODE).FirstOrDefault();

                    if (dprc == null)
                    {
                        // A new row always starts with ST 'A', creator 999 and the current server
                        // time; the update branch never changes ST.
                        dprc = new BRDR_DPRC();
                        dprc.BRDR_ID = field.BRDR_ID;
                        dprc.BRDR_DPRC_CODE = field.BRDR_DPRC_CODE;
                        dprc.ST = "A";
                        dprc.COST_AMT = field.COST_AMT;
                        dprc.SCRP_VAL = field.SCRP_VAL;
                        dprc.COST_RP_TOT = field.COST_RP_TOT;
                        dprc.NET_VAL = field.NET_VAL;
                        dprc.DT = field.DT;
                        dprc.NO_OF_YR_FOR_DPRC_1 = field.NO_OF_YR_FOR_DPRC_1;
                        dprc.TOT_DAY_AMT_DPRC_1 = field.TOT_DAY_AMT_DPRC_1;
                        dprc.DPRC_RATE_PER_DAY_1 = field.DPRC_RATE_PER_DAY_1;
                        dprc.LAST_DAY_DPRC_1 = field.LAST_DAY_DPRC_1;
                        dprc.NO_OF_YEAR_FOR_DPRC_2 = field.NO_OF_YEAR_FOR_DPRC_2;
                        dprc.TOT_DAY_AMT_DPRC_2 = field.TOT_DAY_AMT_DPRC_2;
                        dprc.DPRC_RATE_PER_DAY_2 = field.DPRC_RATE_PER_DAY_2;
                        dprc.LAST_DAY_DPRC_2 = field.LAST_DAY_DPRC_2;
                        dprc.BOOK_VAL = field.BOOK_VAL;
                        dprc.TOT_DAY_OF_BOOK_VAL = field.TOT_DAY_OF_BOOK_VAL;
                        dprc.CRT_USR_ID = 999;
                        dprc.CRT_DT = DateTime.Now;

                        // SaveChanges runs once per item, so if a later item fails, the earlier
                        // ones stay committed.
                        dpc_db.Entry(dprc).State = System.Data.Entity.EntityState.Added;
                        dpc_db.SaveChanges();
                    }
                    else
                    {
                        // Copies the same value fields as the insert branch and leaves ST and the
                        // creation fields as stored.
                        dprc.COST_AMT = field.COST_AMT;
                        dprc.SCRP_VAL = field.SCRP_VAL;
                        dprc.COST_RP_TOT = field.COST_RP_TOT;
                        dprc.NET_VAL = field.NET_VAL;
                        dprc.DT = field.DT;
                        dprc.NO_OF_YR_FOR_DPRC_1 = field.NO_OF_YR_FOR_DPRC_1;
                        dprc.TOT_DAY_AMT_DPRC_1 = field.TOT_DAY_AMT_DPRC_1;
                        dprc.DPRC_RATE_PER_DAY_1 = field.DPRC_RATE_PER_DAY_1;
                        dprc.LAST_DAY_DPRC_1 = field.LAST_DAY_DPRC_1;
                        dprc.NO_OF_YEAR_FOR_DPRC_2 = field.NO_OF_YEAR_FOR_DPRC_2;
                        dprc.TOT_DAY_AMT_DPRC_2 = field.TOT_DAY_AMT_DPRC_2;
                        dprc.DPRC_RATE_PER_DAY_2 = field.DPRC_RATE_PER_DAY_2;
                        dprc.LAST_DAY_DPRC_2 = field.LAST_DAY_DPRC_2;
                        dprc.BOOK_VAL = field.BOOK_VAL;
                        dprc.TOT_DAY_OF_BOOK_VAL = field.TOT_DAY_OF_BOOK_VAL;
                        dprc.UDT_USR_ID = 999;
                        dprc.UDT_DT = DateTime.Now;

                        // Modified marks every property as changed, so the update writes the whole
                        // row.
                        dpc_db.Entry(dprc).State = System.Data.Entity.EntityState.Modified;
                        dpc_db.SaveChanges();
                    }
                }

                // An empty JSON string signals success; failures reach the caller as exceptions.
                return Json("");
            }
            catch (Exception)
            {

                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases both contexts together with the controller.
                mas_db.Dispose();
                dpc_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
