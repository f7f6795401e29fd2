/*
 * Lists, creates and edits MAS_LOST_TP rows. Each view action fills ViewBag for its page and is
 * paired with an action that queries or writes the table and returns JSON. The entry form is
 * offered a next LOST_TP_ID, one above the highest numeric id stored. Inserts copy the posted
 * fields into a new row stamped with the server's creation time. Updates find the row by
 * LOST_TP_SK, overwrite its fields including LOST_TP_ID, and stamp the update time. One database
 * context serves all actions of an instance and is released in Dispose.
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
    //실적사유
    public class LOSController : Controller
    {
        /// <summary>
        /// Shared by every action of this instance and released in Dispose below.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        //수정  LOS-00 : 실적 사유 코드 관리 
        public ActionResult MASLOSDT01(string[] searchLostTypeId)
        {
            ViewBag.searchLostTypeId = searchLostTypeId;
            ViewBag.MAS_LOST_TP = mas_db.MAS_LOST_TP.ToList(); // 실적사유유형
            return View();
        }

        public ActionResult MASLOSDT01_SELECT(string searchLostTypeId)
        {
            try
            {
                // WHERE 1=1 lets the optional LOST_TP_ID filter be appended with a plain AND.
                string sql = "SELECT * FROM MAS_LOST_TP WHERE 1=1";
                var parameters = new List<object>();

                // Null, empty or "ALL" means no filter, so every type is returned.
                if (!string.IsNullOrEmpty(searchLostTypeId) && searchLostTypeId != "ALL")
                {
                    sql += " AND LOST_TP_ID like @searchLostTypeId";
                    // The id is matched as a substring because the value is wrapped in %, so "3"
                    // matches "3", "13" and "30" alike.
                    parameters.Add(new SqlParameter("@searchLostTypeId", "%" + searchLostTypeId + "%"));
                }


                var data = mas_db.MAS_LOST_TP.SqlQuery(sql, parameters.ToArray());

                return Json(new j<System.Data.Entity.Infrastructure.DbSqlQuery<MAS_LOST_TP>>(data));
            }
            catch (Exception)
            {
                throw;
            }
        }


        //수정  LOS-01 : 실적 사유 코드 관리(입력)
        public ActionResult MASLOSDT02(string[] searchLostTypeId)
        {
            ViewBag.searchLostTypeId = searchLostTypeId;
            // Longer ids first, so that numeric ids compare as numbers ("10" above "9"); none yet on an empty table.
            MAS_LOST_TP MAS_LOST_TP = mas_db.MAS_LOST_TP.GroupBy(r => r.LOST_TP_ID).OrderByDescending(g => g.Key.Length).ThenByDescending(g => g.Key).FirstOrDefault()?.First();

            // TryParse keeps the page working when the top id is not an integer or the table is
            // empty; in either case maxLostType is left unset.
            int MAS_LOST_TP_Num = 0;

            if (MAS_LOST_TP != null && Int32.TryParse(MAS_LOST_TP.LOST_TP_ID, out MAS_LOST_TP_Num))
            {
                // With stored ids "9" and "10", the top id is "10" and the form is offered 11.
                ViewBag.maxLostType = int.Parse(MAS_LOST_TP.LOST_TP_ID) + 1;
            }

            return View();
        }

        [HttpPost]
        public ActionResult MASLOSDT02_INSERT(MAS_LOST_TP MAS_LOST_TP)
        {
            try
            {
                MAS_LOST_TP MAS_LOST_TP_ = new MAS_LOST_TP();

                // The id is stored exactly as posted; the number suggested in MASLOSDT02 is not
                // checked or applied here.
                MAS_LOST_TP_.LOST_TP_ID = MAS_LOST_TP.LOST_TP_ID;
                MAS_LOST_TP_.LOST_TP_DSC = MAS_LOST_TP.LOST_TP_DSC;
                MAS_LOST_TP_.STATUS = MAS_LOST_TP.STATUS;
                MAS_LOST_TP_.STRT_DT = MAS_LOST_TP.STRT_DT;
                MAS_LOST_TP_.END_DT = MAS_LOST_TP.END_DT;
                MAS_LOST_TP_.CRT_USR_ID = MAS_LOST_TP.CRT_USR_ID;
                // Creation time comes from the server clock, not from the post.
                MAS_LOST_TP_.CRT_DT = DateTime.Now;

                mas_db.Entry(MAS_LOST_TP_).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();

                return Json(MAS_LOST_TP_);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //수정  LOS-02 : 실적 사유 코드 관리(수정)
        public ActionResult MASLOSDT03(int LOST_TP_SK, string[] searchLostTypeId)
        {
            ViewBag.searchLostTypeId = searchLostTypeId;
            ViewBag.MAS_LOST_TP = mas_db.MAS_LOST_TP.ToList();

            string sql = "SELECT * FROM MAS_LOST_TP";
            // Every row is read, and the LOST_TP_SK match is done in memory; no match gives the
            // view a null model.
            var temp = mas_db.MAS_LOST_TP.SqlQuery(sql).Where(i => i.LOST_TP_SK == LOST_TP_SK).FirstOrDefault();

            return View(temp);
        }

        [HttpPost]
        public ActionResult MASLOSDT03_UPDATE(MAS_LOST_TP MAS_LOST_TP)
        {
            try
            {
                // If no row has this LOST_TP_SK, table is null and the first assignment below
                // throws.
                var table = mas_db.MAS_LOST_TP.Where(i => i.LOST_TP_SK == MAS_LOST_TP.LOST_TP_SK).FirstOrDefault();

                // The row is found by its surrogate key, which stays fixed, so LOST_TP_ID itself
                // can be changed by the edit.
                table.LOST_TP_ID = MAS_LOST_TP.LOST_TP_ID;
                table.LOST_TP_DSC = MAS_LOST_TP.LOST_TP_DSC;
                table.STATUS = MAS_LOST_TP.STATUS;
                table.STRT_DT = MAS_LOST_TP.STRT_DT;
                table.END_DT = MAS_LOST_TP.END_DT;
                table.UDT_USR_ID = MAS_LOST_TP.UDT_USR_ID;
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
