/*
 * Lists, creates and edits MAS_ITM rows. Each view action fills ViewBag for its page and is paired
 * with an action that queries or writes the table and returns JSON. The search matches ITM_NM by
 * substring. Inserts copy the posted fields into a new row with a server-side creation time, and
 * updates load the row by ITM_SK and overwrite its editable fields with a server-side update time.
 * All actions share one database context per controller instance, released in Dispose.
 */
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.Ajax.Utilities;
using WelnoMex.Models;
using System.Data;
using System.Data.SqlClient;
using WelnoMex.Controllers;


namespace WelnoMex.Areas.Master.Controllers
{
    public class ITPController : Controller
    {
        /// <summary>
        /// Shared by every action of this instance and released in Dispose below.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        //수정  ITP-00 : 아이템 유형그룹 관리
        public ActionResult MASITPDT01(string searchItem)
        {
            ViewBag.searchItem = searchItem;
            // The whole table is read into memory, then DistinctBy keeps the first row for each
            // ITM_NM, so a name repeated across rows appears once.
            ViewBag.MAS_ITM = mas_db.MAS_ITM.ToList().DistinctBy(mi => mi.ITM_NM);
            return View();
        }
        public ActionResult MASITPDT01_SELECT(string searchItem)
        {
            try
            {
                // WHERE 1=1 lets the optional filter below be appended with a plain AND.
                string sql = "SELECT * FROM MAS_ITM WHERE 1=1";
                var parameters = new List<object>();

                // Null, empty or "ALL" means no filter, so every row is returned.
                if (!string.IsNullOrEmpty(searchItem) && searchItem != "ALL")
                {
                    sql += " AND ITM_NM like @searchItem";
                    // The text goes in as a parameter wrapped in %, so "bolt" matches any name
                    // containing "bolt".
                    parameters.Add(new SqlParameter("@searchItem", "%" + searchItem + "%"));
                }
                var data = mas_db.MAS_ITM.SqlQuery(sql, parameters.ToArray());
                return Json(new j<System.Data.Entity.Infrastructure.DbSqlQuery<MAS_ITM>>(data));
            }
            catch (Exception)
            {
                throw;
            }
        }

        //수정  ITP-01 : 아이템 유형그룹 관리(입력)
        public ActionResult MASITPDT02(string[] searchItem)
        {
            ViewBag.searchItem = searchItem;
            ViewBag.MAS_ITM_GRP = mas_db.MAS_ITM_GRP.ToList();
            return View();
        }
        [HttpPost]
        public ActionResult MASITPDT02_INSERT(MAS_ITM MAS_ITM)
        {
            try
            {
                // Only the fields copied below reach the database; anything else in the post, such
                // as ITM_SK or the update columns, is ignored.
                MAS_ITM MAS_ITM_ = new MAS_ITM();

                MAS_ITM_.ITM_GRP_CODE = MAS_ITM.ITM_GRP_CODE;
                MAS_ITM_.ITM_NO = MAS_ITM.ITM_NO;
                MAS_ITM_.ITM_NM = MAS_ITM.ITM_NM;
                MAS_ITM_.SIZE = MAS_ITM.SIZE;
                MAS_ITM_.STL = MAS_ITM.STL;
                MAS_ITM_.UNIT = MAS_ITM.UNIT;
                MAS_ITM_.PD_TP = MAS_ITM.PD_TP;
                MAS_ITM_.CRT_USR_ID = MAS_ITM.CRT_USR_ID;
                MAS_ITM_.CRT_DT = DateTime.Now;

                mas_db.Entry(MAS_ITM_).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();

                return Json(MAS_ITM_);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //수정  ITP-02 : 아이템 유형그룹 관리(수정)
        public ActionResult MASITPDT03(int ITM_SK, string[] searchItem)
        {
            ViewBag.searchItem = searchItem;
            ViewBag.MAS_ITM_GRP = mas_db.MAS_ITM_GRP.ToList();

            string sql = "SELECT * FROM MAS_ITM";
            // The raw query reads every row, and the ITM_SK match is done in memory; no match
            // gives the view a null model.
            var temp = mas_db.MAS_ITM.SqlQuery(sql).Where(i => i.ITM_SK == ITM_SK).FirstOrDefault();

            return View(temp);
        }
        [HttpPost]
        public ActionResult MASITPDT03_UPDATE(MAS_ITM MAS_ITM)
        {
            try
            {
                // If no row has this ITM_SK, table is null and the first assignment below throws.
                var table = mas_db.MAS_ITM.Where(i => i.ITM_SK == MAS_ITM.ITM_SK).FirstOrDefault();

                table.ITM_GRP_CODE = MAS_ITM.ITM_GRP_CODE;
                table.ITM_NO = MAS_ITM.ITM_NO;
                table.ITM_NM = MAS_ITM.ITM_NM;
                table.SIZE = MAS_ITM.SIZE;
                table.STL = MAS_ITM.STL;
                table.UNIT = MAS_ITM.UNIT;
                table.PD_TP = MAS_ITM.PD_TP;
                // Creation columns keep their stored values; only the update user and time change.
                table.UDT_USR_ID = MAS_ITM.UDT_USR_ID;
                table.UDT_DT = DateTime.Now;

                // The row is already tracked from the query above; Modified makes SaveChanges
                // write every column.
                mas_db.Entry(table).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();

                return Json(table);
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
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
