/*
 * Serves the department screens over MAS_DEPT with the same flow as the discount controller. There
 * is a list page with a parameterised search action, and a create page whose insert action copies
 * DEPT_CODE and DEPT_DESC onto a new row. An edit page loads one row by DEPT_SK before the update
 * action overwrites it. One Entity Framework context serves every action and is disposed with the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Master.Models;

namespace WelnoMex.Areas.Master.Controllers
{
    public class DEPController : Controller
    {
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        public ActionResult MASDEPDT01(String[] searchDepartmentCode)
        {
            ViewBag.searchDepartmentCode = searchDepartmentCode;

            ViewBag.MAS_DEPT = mas_db.MAS_DEPT.ToList();

            return View();
        }

        public ActionResult MASDEPDT01_SELECT(String[] searchDepartmentCode)
        {
            try
            {
                // Only the first element of the posted array is read as the filter text, so the
                // array must hold at least one element.
                string sql1 = searchDepartmentCode[0];

                string sql = "SELECT * FROM MAS_DEPT WHERE 1=1";
                List<object> parameters = new List<object>();

                if (!string.IsNullOrEmpty(sql1) && sql1 != "ALL")
                {
                    // Matches the text anywhere in DEPT_DESC, not DEPT_CODE, bound as parameter
                    // @p0 with % on both sides; an empty value or ALL returns every department.
                    sql += " AND DEPT_DESC like @p0";
                    parameters.Add("%" + sql1 + "%");
                }

                DbSqlQuery<MAS_DEPT> SQL = mas_db.MAS_DEPT.SqlQuery(sql, parameters.ToArray());

                return Json(new { SQL });
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public ActionResult MASDEPDT02(String[] searchDepartmentCode)
        {
            ViewBag.searchDepartmentCode = searchDepartmentCode;

            return View();
        }

        [HttpPost]
        public ActionResult MASDEPDT02_INSERT(MAS_DEPT MAS_DEPT)
        {
            try
            {
                // A new entity is filled from the posted one; CRT_DT is set from the server clock
                // and DEPT_SK is not copied.
                MAS_DEPT MAS_DEPT001 = new MAS_DEPT();

                MAS_DEPT001.DEPT_CODE = MAS_DEPT.DEPT_CODE;

                MAS_DEPT001.DEPT_DESC = MAS_DEPT.DEPT_DESC;

                MAS_DEPT001.CRT_USR_ID = MAS_DEPT.CRT_USR_ID;
                MAS_DEPT001.CRT_DT = DateTime.Now;

                mas_db.Entry(MAS_DEPT001).State = System.Data.Entity.EntityState.Added;

                mas_db.SaveChanges();

                return Json(MAS_DEPT001);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public ActionResult MASDEPDT03(int DEPT_SK, String[] searchDepartmentCode)
        {
            ViewBag.searchDepartmentCode = searchDepartmentCode;

            ViewBag.MAS_DEPT = mas_db.MAS_DEPT.ToList();

            string sql = "SELECT * FROM MAS_DEPT";

            // This Where runs in memory over all departments because DbSqlQuery is only
            // enumerable; an unknown DEPT_SK yields a null model.
            MAS_DEPT MAS_DEPT = mas_db.MAS_DEPT.SqlQuery(sql).Where(d => d.DEPT_SK == DEPT_SK).FirstOrDefault();

            return View(MAS_DEPT);
        }

        [HttpPost]
        public ActionResult MASDEPDT03_UPDATE(MAS_DEPT MAS_DEPT)
        {
            try
            {
                // An unknown DEPT_SK leaves this null, so the next line throws. Marking the row
                // Modified below writes every column, while the CRT fields keep their stored
                // values.
                MAS_DEPT MAS_DEPT001 = mas_db.MAS_DEPT.Where(d => d.DEPT_SK == MAS_DEPT.DEPT_SK).FirstOrDefault();

                MAS_DEPT001.DEPT_CODE = MAS_DEPT.DEPT_CODE;

                MAS_DEPT001.DEPT_DESC = MAS_DEPT.DEPT_DESC;

                MAS_DEPT001.UDT_USR_ID = MAS_DEPT.UDT_USR_ID;
                MAS_DEPT001.UDT_DT = DateTime.Now;

                mas_db.Entry(MAS_DEPT001).State = System.Data.Entity.EntityState.Modified;

                mas_db.SaveChanges();

                return Json(MAS_DEPT001);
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
