/*
 * Serves three costing reports, and each one uses two actions. A page action puts the incoming
 * filter values and the master lists from mas_db into ViewBag and returns the view. A matching
 * _SELECT action builds a parameterized raw SQL query against a costing database view through
 * cos_db and returns the rows as JSON under "data". Both database contexts are fields that live
 * for the controller's lifetime and are released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.Ajax.Utilities;
using WelnoMex.Areas.Costing.Models;
using WelnoMex.Areas.Master.Models;

namespace WelnoMex.Areas.Costing.Controllers
{
    public class RPTController : Controller
    {
        /// <summary>
        /// Master data context, read only by the page actions to fill the site and housing lists.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        /// <summary>
        /// Costing data context used by every _SELECT action, and it must stay open until the JSON
        /// result has been written.
        /// </summary>
        FIS_COS_DBEntities cos_db = new FIS_COS_DBEntities();
        
        // ==================== RPTDOLDT01 Action ====================
        /// <summary>
        /// รายงาน Direct Labour and OH
        /// </summary>
        public ActionResult RPTDOLDT01(string[] searchSiteId)
        {
            // The site filter arrives as an array here, while RPTDOLDT01_SELECT takes a single
            // string.
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();

            return View();
        }

        /// <summary>
        /// SELECT ข้อมูล V_COSTING_DR_OH_LG
        /// </summary>
        public ActionResult RPTDOLDT01_SELECT(string searchSiteId)
        {
            try
            {
                // "WHERE 1=1" lets every optional filter below be appended as " AND ..." without
                // tracking whether it is the first condition.
                string sqlQuery = "SELECT * FROM V_COSTING_DR_OH_LG WHERE 1=1";
                List<object> parameters = new List<object>();

                // An empty value or "ALL" adds no condition, so every site is returned.
                if (!string.IsNullOrEmpty(searchSiteId) && searchSiteId != "ALL")
                {
                    // The placeholder index is read from parameters.Count before the Add, so @pN
                    // always names the value at position N in the array.
                    sqlQuery += " AND SITE_ID = @p" + parameters.Count;
                    parameters.Add(searchSiteId);
                }

                // The query is deferred and only runs when the JSON result enumerates it during
                // serialization.
                DbSqlQuery<V_COSTING_DR_OH_LG> list = cos_db.V_COSTING_DR_OH_LG.SqlQuery(sqlQuery, parameters.ToArray());

                // Json without JsonRequestBehavior.AllowGet rejects GET requests, so these select
                // actions must be called with POST.
                return Json(new { data = list });
            }
            catch (Exception)
            {
                throw;
            }
        }

        // ==================== RPTCOCDT01 Action ====================
        /// <summary>
        /// รายงาน Cost Comparison
        /// </summary>
        public ActionResult RPTCOCDT01(string searchSiteId, string typeSelect
            , string searchHousingCode, string searchCostGroup, string searchHousingDesc, string costDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.typeSelect = typeSelect;
            ViewBag.searchHousingCode = searchHousingCode;
            ViewBag.searchCostGroup = searchCostGroup;
            ViewBag.searchHousingDesc = searchHousingDesc;
            ViewBag.costDate = costDate;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            // Loads the whole MAS_HSG table into memory and keeps only the first row for each
            // COST_GRP, which gives one entry per cost group.
            ViewBag.MAS_HSG_CG = mas_db.MAS_HSG.ToList().DistinctBy(hsg => hsg.COST_GRP);

            return View();
        }

        /// <summary>
        /// SELECT ข้อมูล V_COSTING_ALL
        /// </summary>
        public ActionResult RPTCOCDT01_SELECT(string searchSiteId, string typeSelect
            , string searchHousingCode, string searchCostGroup, string searchHousingDesc, string costDate)
        {
            try
            {
                string sqlQuery = "SELECT * FROM V_COSTING_ALL WHERE 1=1";
                List<object> parameters = new List<object>();

                if (!string.IsNullOrEmpty(searchSiteId) && searchSiteId != "ALL")
                {
                    // With site "S1" and housing "H2", the text becomes "... AND SITE_ID = @p0 AND
                    // HSG_ID = @p1" and the parameters become ["S1", "H2"].
                    sqlQuery += " AND SITE_ID = @p" + parameters.Count;
                    parameters.Add(searchSiteId);
                }

                if (!string.IsNullOrEmpty(searchHousingCode) && searchHousingCode != "ALL")
                {
                    sqlQuery += " AND HSG_ID = @p" + parameters.Count;
                    parameters.Add(searchHousingCode);
                }

                if (!string.IsNullOrEmpty(searchCostGroup) && searchCostGroup != "ALL")
                {
                    // Filters on the cost group description column, so the value sent must be that
                    // description text.
                    sqlQuery += " AND COST_GRP_DSC = @p" + parameters.Count;
                    parameters.Add(searchCostGroup);
                }

                if (!string.IsNullOrEmpty(searchHousingDesc) && searchHousingDesc != "ALL")
                {
                    sqlQuery += " AND HSG_DSC = @p" + parameters.Count;
                    parameters.Add(searchHousingDesc);
                }

                // Unlike the other filters, "ALL" is not treated as a skip value for the date, and
                // any non-empty text is compared.
                if (!string.IsNullOrEmpty(costDate))
                {
                    // This is an exact equality on COST_DT, so only one cost date matches.
                    sqlQuery += " AND COST_DT = @p" + parameters.Count;
                    parameters.Add(string.Format("{0:yyyy-MM-dd}", costDate));
                }

                DbSqlQuery<V_COSTING_ALL> list = cos_db.V_COSTING_ALL.SqlQuery(sqlQuery, parameters.ToArray());

                return Json(new { data = list });
            }
            catch (Exception)
            {
                throw;
            }
        }

        // ==================== RPTMONDT01 Action ====================
        /// <summary>
        /// รายงาน Cost Comparison รายเดือน
        /// </summary>
        public ActionResult RPTMONDT01(string searchSiteId, string typeSelect
            , string searchHousingCode, string searchCostGroup, string searchHousingDesc, string costDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.typeSelect = typeSelect;
            ViewBag.searchHousingCode = searchHousingCode;
            ViewBag.searchCostGroup = searchCostGroup;
            ViewBag.searchHousingDesc = searchHousingDesc;
            ViewBag.costDate = costDate;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_HSG_CG = mas_db.MAS_HSG.ToList().DistinctBy(hsg => hsg.COST_GRP);

            return View();
        }

        /// <summary>
        /// SELECT ข้อมูล V_COSTING_ALL (กรอง COST_DT LIKE yyyy-MM)
        /// </summary>
        public ActionResult RPTMONDT01_SELECT(string searchSiteId, string typeSelect
            , string searchHousingCode, string searchCostGroup, string searchHousingDesc, string costDate)
        {
            try
            {
                // Reads the same view as RPTCOCDT01_SELECT, and the two differ only in how COST_DT
                // is filtered.
                string sqlQuery = "SELECT * FROM V_COSTING_ALL WHERE 1=1";
                List<object> parameters = new List<object>();

                if (!string.IsNullOrEmpty(searchSiteId) && searchSiteId != "ALL")
                {
                    sqlQuery += " AND SITE_ID = @p" + parameters.Count;
                    parameters.Add(searchSiteId);
                }

                if (!string.IsNullOrEmpty(searchHousingCode) && searchHousingCode != "ALL")
                {
                    sqlQuery += " AND HSG_ID = @p" + parameters.Count;
                    parameters.Add(searchHousingCode);
                }

                if (!string.IsNullOrEmpty(searchCostGroup) && searchCostGroup != "ALL")
                {
                    sqlQuery += " AND COST_GRP_DSC = @p" + parameters.Count;
                    parameters.Add(searchCostGroup);
                }

                if (!string.IsNullOrEmpty(searchHousingDesc) && searchHousingDesc != "ALL")
                {
                    sqlQuery += " AND HSG_DSC = @p" + parameters.Count;
                    parameters.Add(searchHousingDesc);
                }

                if (!string.IsNullOrEmpty(costDate))
                {
                    // LIKE with a trailing "%" on the value makes this a prefix match on COST_DT.
                    // A year-month value therefore matches every row in that month.
                    sqlQuery += " AND COST_DT LIKE @p" + parameters.Count;
                    parameters.Add(string.Format("{0:yyyy-MM}", costDate) + "%");
                }

                DbSqlQuery<V_COSTING_ALL> list = cos_db.V_COSTING_ALL.SqlQuery(sqlQuery, parameters.ToArray());

                return Json(new { data = list });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Both contexts are disposed only when disposing is true, which is when the controller is
        /// released after its result has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mas_db.Dispose();
                cos_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
