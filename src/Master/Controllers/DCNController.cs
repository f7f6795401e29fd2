/*
 * Serves the discount screens and their AJAX actions over MAS_DCN_CUST through one Entity
 * Framework context. The list page and its search action read rows. The create page proposes the
 * next DCN_CUST_ID before the insert action saves a new row. The edit page loads one row by
 * DCN_CUST_SK before the update action overwrites it. Each page gets the search filter array back
 * through ViewBag.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Master.Models;
using Microsoft.Ajax.Utilities;

namespace WelnoMex.Areas.Master.Controllers
{
    public class DCNController : Controller
    {
        /// <summary>
        /// Disposed in Dispose; MVC creates a controller per request, so this context and its
        /// tracked entities last for one request.
        /// </summary>
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        public ActionResult MASDCNDT01(String[] searchCaseOfDiscount)
        {
            ViewBag.searchCaseOfDiscount = searchCaseOfDiscount;

            // Loads the whole table into memory, then keeps the first row met for each distinct
            // CASE_OF_DCN, so rows 1 (Cash), 2 (Cash) and 3 (Volume) give rows 1 and 3.
            ViewBag.MAS_DCN_CUST = mas_db.MAS_DCN_CUST
                .ToList()
                .DistinctBy(dcn => dcn.CASE_OF_DCN);

            return View();
        }

        public ActionResult MASDCNDT01_SELECT(String searchCaseOfDiscount)
        {
            try
            {
                // The always-true 1=1 lets each optional filter be appended with a leading AND.
                string sql = "SELECT * FROM MAS_DCN_CUST WHERE 1=1";
                List<object> parameters = new List<object>();

                // An empty value or ALL leaves the query unfiltered, so every row is returned.
                if (!string.IsNullOrEmpty(searchCaseOfDiscount) && searchCaseOfDiscount != "ALL")
                {
                    sql += " AND CASE_OF_DCN like @p0";
                    // The value is bound to @p0 as a parameter and wrapped in % so it matches
                    // anywhere in the text; for example, Cash becomes %Cash%.
                    parameters.Add("%" + searchCaseOfDiscount + "%");
                }

                DbSqlQuery<MAS_DCN_CUST> SQL = mas_db.MAS_DCN_CUST.SqlQuery(sql, parameters.ToArray());

                // The query runs when the JSON result is serialized, under the property name SQL.
                // Json's default deny-GET behaviour means callers must POST to this action.
                return Json(new { SQL });
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public ActionResult MASDCNDT02(String[] searchCaseOfDiscount)
        {
            ViewBag.searchCaseOfDiscount = searchCaseOfDiscount;

            // Grouping by DCN_CUST_ID and taking the highest key yields a row with the largest id;
            // for example, ids 3, 5, 5 give 5 and a proposed id of 6.
            MAS_DCN_CUST maxDiscountId = mas_db.MAS_DCN_CUST
            .GroupBy(r => r.DCN_CUST_ID)
            .OrderByDescending(g => g.Key)
            .FirstOrDefault()?.First();

            // With no discount yet the first id is 1.
            ViewBag.maxDiscountId = (maxDiscountId?.DCN_CUST_ID ?? 0) + 1;

            return View();
        }

        [HttpPost]
        public ActionResult MASDCNDT02_INSERT(MAS_DCN_CUST MAS_DCN_CUST)
        {
            try
            {
                // A fresh entity is filled field by field instead of adding the bound one, so only
                // the copied fields reach the insert. DCN_CUST_SK is not copied, and CRT_DT comes
                // from the server clock.
                MAS_DCN_CUST MAS_DCN_CUST001 = new MAS_DCN_CUST();

                MAS_DCN_CUST001.DCN_CUST_ID = MAS_DCN_CUST.DCN_CUST_ID;
                MAS_DCN_CUST001.TP_PIG = MAS_DCN_CUST.TP_PIG;
                MAS_DCN_CUST001.TP_PIG_EN = MAS_DCN_CUST.TP_PIG_EN;
                MAS_DCN_CUST001.TP_PIG_TH = MAS_DCN_CUST.TP_PIG_TH;

                MAS_DCN_CUST001.GRP_DCN = MAS_DCN_CUST.GRP_DCN;
                MAS_DCN_CUST001.SUB_GRP_NO = MAS_DCN_CUST.SUB_GRP_NO;
                MAS_DCN_CUST001.CASE_OF_DCN = MAS_DCN_CUST.CASE_OF_DCN;

                MAS_DCN_CUST001.DCN_UNIT = MAS_DCN_CUST.DCN_UNIT;

                MAS_DCN_CUST001.DCN_FOR_CTR_CUST = MAS_DCN_CUST.DCN_FOR_CTR_CUST;
                MAS_DCN_CUST001.DCN_FOR_CTR_CUST_AMT = MAS_DCN_CUST.DCN_FOR_CTR_CUST_AMT;
                MAS_DCN_CUST001.DCN_FOR_CTR_CUST_FRML = MAS_DCN_CUST.DCN_FOR_CTR_CUST_FRML;
                MAS_DCN_CUST001.DCN_FOR_CUST = MAS_DCN_CUST.DCN_FOR_CUST;
                MAS_DCN_CUST001.DCN_FOR_CUST_AMT = MAS_DCN_CUST.DCN_FOR_CUST_AMT;
                MAS_DCN_CUST001.DCN_FOR_CUST_FRML = MAS_DCN_CUST.DCN_FOR_CUST_FRML;

                MAS_DCN_CUST001.DCN_CD = MAS_DCN_CUST.DCN_CD;
                MAS_DCN_CUST001.DCN_REM = MAS_DCN_CUST.DCN_REM;

                MAS_DCN_CUST001.CRT_USR_ID = MAS_DCN_CUST.CRT_USR_ID;
                MAS_DCN_CUST001.CRT_DT = DateTime.Now;

                mas_db.Entry(MAS_DCN_CUST001).State = System.Data.Entity.EntityState.Added;

                mas_db.SaveChanges();

                return Json(MAS_DCN_CUST001);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public ActionResult MASDCNDT03(int DCN_CUST_SK, String[] searchCaseOfDiscount)
        {
            ViewBag.searchCaseOfDiscount = searchCaseOfDiscount;

            ViewBag.MAS_DCN_CUST = mas_db.MAS_DCN_CUST.ToList();

            string sql = "SELECT * FROM MAS_DCN_CUST";

            // DbSqlQuery is not an IQueryable, so this Where runs in memory over every row the
            // SELECT returns; no match gives a null model.
            MAS_DCN_CUST MAS_DCN_CUST = mas_db.MAS_DCN_CUST.SqlQuery(sql).Where(d => d.DCN_CUST_SK == DCN_CUST_SK).FirstOrDefault();

            return View(MAS_DCN_CUST);
        }

        [HttpPost]
        public ActionResult MASDCNDT03_UPDATE(MAS_DCN_CUST MAS_DCN_CUST)
        {
            try
            {
                // With no row for the posted DCN_CUST_SK this is null, and the next assignment
                // throws, which is rethrown to the caller.
                MAS_DCN_CUST MAS_DCN_CUST001 = mas_db.MAS_DCN_CUST.Where(d => d.DCN_CUST_SK == MAS_DCN_CUST.DCN_CUST_SK).FirstOrDefault();

                MAS_DCN_CUST001.DCN_CUST_ID = MAS_DCN_CUST.DCN_CUST_ID;
                MAS_DCN_CUST001.TP_PIG = MAS_DCN_CUST.TP_PIG;
                MAS_DCN_CUST001.TP_PIG_EN = MAS_DCN_CUST.TP_PIG_EN;
                MAS_DCN_CUST001.TP_PIG_TH = MAS_DCN_CUST.TP_PIG_TH;

                MAS_DCN_CUST001.GRP_DCN = MAS_DCN_CUST.GRP_DCN;
                MAS_DCN_CUST001.SUB_GRP_NO = MAS_DCN_CUST.SUB_GRP_NO;
                MAS_DCN_CUST001.CASE_OF_DCN = MAS_DCN_CUST.CASE_OF_DCN;

                MAS_DCN_CUST001.DCN_UNIT = MAS_DCN_CUST.DCN_UNIT;

                MAS_DCN_CUST001.DCN_FOR_CTR_CUST = MAS_DCN_CUST.DCN_FOR_CTR_CUST;
                MAS_DCN_CUST001.DCN_FOR_CTR_CUST_AMT = MAS_DCN_CUST.DCN_FOR_CTR_CUST_AMT;
                MAS_DCN_CUST001.DCN_FOR_CTR_CUST_FRML = MAS_DCN_CUST.DCN_FOR_CTR_CUST_FRML;
                MAS_DCN_CUST001.DCN_FOR_CUST = MAS_DCN_CUST.DCN_FOR_CUST;
                MAS_DCN_CUST001.DCN_FOR_CUST_AMT = MAS_DCN_CUST.DCN_FOR_CUST_AMT;
                MAS_DCN_CUST001.DCN_FOR_CUST_FRML = MAS_DCN_CUST.DCN_FOR_CUST_FRML;

                MAS_DCN_CUST001.DCN_CD = MAS_DCN_CUST.DCN_CD;
                MAS_DCN_CUST001.DCN_REM = MAS_DCN_CUST.DCN_REM;

                // Only the update audit fields are set here, so CRT_USR_ID and CRT_DT keep their
                // stored values.
                MAS_DCN_CUST001.UDT_USR_ID = MAS_DCN_CUST.UDT_USR_ID;
                MAS_DCN_CUST001.UDT_DT = DateTime.Now;

                // Modified marks every property as changed, so SaveChanges writes all columns of
                // the row.
                mas_db.Entry(MAS_DCN_CUST001).State = System.Data.Entity.EntityState.Modified;

                mas_db.SaveChanges();

                return Json(MAS_DCN_CUST001);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
