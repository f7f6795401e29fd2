/*
 * Serves list, create and edit screens for company rows through one Entity Framework context that
 * lives as long as the controller instance. The list page puts every company in the view bag, and
 * a separate action returns its rows as JSON, filtered by Thai name. The create and edit actions
 * copy posted fields onto an entity, stamp the user and time, save it and return the saved row as
 * JSON. Each view also gets back the search array it was called with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using System.Data.Entity;
using WelnoMex.Areas.Master.Models;

namespace WelnoMex.Areas.Master.Controllers
{
    public class COMController : Controller
    {
        /// <summary>
        /// Created with the controller and released in Dispose, so every action in one request
        /// shares this context.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        public ActionResult MASCOMDT01(string[] searchCompanyId)
        {
            ViewBag.searchCompanyId = searchCompanyId;
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            return View();
        }

        public ActionResult MASCOMDT01_SELECT(string[] searchCompanyId)
        {
            try
            {
                // Only the first element is used, so the array must be non-null and hold at least
                // one element, or indexing throws before any query is built.
                string searchcompanyid = searchCompanyId[0];
                
                string sql_query = "SELECT * FROM MAS_COMPANY WHERE 1=1";
                List<object> parameters = new List<object>();

                // An empty value or the literal ALL keeps the 1=1 base clause alone and returns
                // every company. Otherwise the term becomes a substring match: abc turns into
                // %abc% and is bound as @p0 instead of being spliced into the SQL.
                if (!String.IsNullOrEmpty(searchcompanyid) && searchcompanyid != "ALL")
                {
                    sql_query += " AND CO_NM_TH like @p0";
                    parameters.Add("%" + searchcompanyid + "%");
                }

                // The query is deferred and runs when the JSON serializer enumerates it, while the
                // context is still open.
                var d = mas_db.MAS_COMPANY.SqlQuery(sql_query, parameters.ToArray());
                return Json(new { data = d });
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult MASCOMDT02(string[] searchCompanyId)
        {
            ViewBag.searchCompanyId = searchCompanyId;
            return View();
        }

        [HttpPost]
        public ActionResult MASCOMDT02_INSERT(MAS_COMPANY MAS_COMPANY)
        {
            try
            {
                // Only the listed fields go onto a fresh entity, so a posted CO_SK or CRT_DT is
                // ignored, and the creation time comes from the server clock.
                MAS_COMPANY mas_company = new MAS_COMPANY();
                mas_company.CO_ID = MAS_COMPANY.CO_ID;
                mas_company.CO_NM_TH = MAS_COMPANY.CO_NM_TH;
                mas_company.CO_NM_EN = MAS_COMPANY.CO_NM_EN;
                mas_company.CRT_USR_ID = MAS_COMPANY.CRT_USR_ID;
                mas_company.CRT_DT = DateTime.Now;
                mas_db.Entry(mas_company).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();
                return Json(mas_company);

            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult MASCOMDT03(int CO_SK, string[] searchCompanyId)
        {
            ViewBag.searchCompanyId = searchCompanyId;
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            string sql_query = "SELECT * FROM MAS_COMPANY";
            // The raw query fetches every company and the key filter runs in memory; when no row
            // matches, the view gets a null model.
            var MAS_COMPANY = mas_db.MAS_COMPANY.SqlQuery(sql_query).Where(h => h.CO_SK == CO_SK).FirstOrDefault();
            return View(MAS_COMPANY);
        }

        [HttpPost]
        public ActionResult MASCOMDT03_UPDATE(MAS_COMPANY MAS_COMPANY)
        {
            try
            {
                // The row is loaded and tracked, then overwritten field by field. The key must
                // exist, because a null result fails at the first assignment.
                var MAS_COMPANY1 = mas_db.MAS_COMPANY.Where(h => h.CO_SK == MAS_COMPANY.CO_SK).FirstOrDefault();
                MAS_COMPANY1.CO_ID = MAS_COMPANY.CO_ID;
                MAS_COMPANY1.CO_NM_TH = MAS_COMPANY.CO_NM_TH;
                MAS_COMPANY1.CO_NM_EN = MAS_COMPANY.CO_NM_EN;
                MAS_COMPANY1.UDT_USR_ID = MAS_COMPANY.UDT_USR_ID;
                MAS_COMPANY1.UDT_DT = DateTime.Now;
                // Marking the entity Modified makes SaveChanges write every column, not only the
                // ones assigned above.
                mas_db.Entry(MAS_COMPANY1).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();
                return Json(MAS_COMPANY1);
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
                // The context is disposed only on an explicit dispose, not during finalization.
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }

    }
    
}
