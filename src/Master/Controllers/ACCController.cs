/*
 * Serves the account screens over the MAS_AC table through one context, mas_db, owned by the
 * controller. MASACCDT01 and MASACCDT01_SELECT show and search the list, MASACCDT02 with
 * MASACCDT02_INSERT add a row, and MASACCDT03 with MASACCDT03_UPDATE load a row by AC_SK and write
 * back its edits. Each write stamps the server time and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Master.Models;
namespace WelnoMex.Areas.Master.Controllers
{
    /// <summary>
    /// 계정관리 컨트롤러
    /// </summary>
    public class ACCController : Controller
    {
        //Master DB 커넥트
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        /// <summary>
        /// 계정관리 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASACCDT01(string[] searchAccountCode)
        {

            ViewBag.searchAccountCode = searchAccountCode;
            ViewBag.MAS_AC = mas_db.MAS_AC.ToList();
            return View();
        }

        /// <summary>
        /// 계정관리 조회
        /// </summary>
        /// <returns></returns>
        public ActionResult MASACCDT01_SELECT(string searchAccountCode)
        {
            try
            {
                string query = "SELECT * FROM MAS_AC WHERE 1=1";
                List<object> parameters = new List<object>();

                // A null, empty or "ALL" code leaves the query unfiltered; any other value, such
                // as "A1", adds an exact match on MAIN_AC.
                if (!string.IsNullOrEmpty(searchAccountCode) && searchAccountCode != "ALL")
                {
                    // The code goes in as the first positional parameter, which SqlQuery binds to
                    // @p0, so it is never pasted into the SQL; the "WHERE 1=1" base lets the
                    // clause start with AND.
                    query += " AND MAIN_AC = @p0";
                    parameters.Add(searchAccountCode);
                }

                var selectResult = mas_db.MAS_AC.SqlQuery(query, parameters.ToArray());
                // The query runs when the result is serialized, and the rows come back under a
                // selectResult property; since JsonRequestBehavior is not given, a GET request to
                // this action is refused.
                return Json(new { selectResult });
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 계정코드관리 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASACCDT02(string[] searchAccountCode)
        {
            ViewBag.searchAccountCode = searchAccountCode;
            return View();
        }

        /// <summary>
        /// 계정코드관리 INSERT
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MASACCDT02_INSERT(MAS_AC MAS_AC)
        {
            try
            {
                MAS_AC saveData = new MAS_AC();
                saveData.MAIN_AC = MAS_AC.MAIN_AC;
                saveData.NM = MAS_AC.NM;
                saveData.MAIN_AC_TP = MAS_AC.MAIN_AC_TP;
                saveData.MAIN_AC_CGY = MAS_AC.MAIN_AC_CGY;
                saveData.CLS = MAS_AC.CLS;
                saveData.CRT_USR_ID = MAS_AC.CRT_USR_ID;
                // The creation time comes from the server clock, replacing any posted CRT_DT.
                saveData.CRT_DT = DateTime.Now;

                // Added state makes SaveChanges issue an INSERT built only from the fields copied
                // above.
                mas_db.Entry(saveData).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();
                return Json(saveData);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 계정코드관리 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASACCDT03(int AC_SK, string[] searchAccountCode)
        {
            ViewBag.searchAccountCode = searchAccountCode;

            string query = "SELECT * FROM MAS_AC";

            // SqlQuery reads every MAS_AC row and the AC_SK filter then runs in memory; the view
            // gets null when no row has that key.
            var selectResult = mas_db.MAS_AC.SqlQuery(query).Where(ac => ac.AC_SK == AC_SK).FirstOrDefault();
            return View(selectResult);
        }


        /// <summary>
        /// 계정코드관리 수정
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MASACCDT03_UPDATE(MAS_AC MAS_AC)
        {
            try
            {
                // Loads the tracked row by key; the posted model only supplies values, so the
                // creation user and time stay as stored.
                var updateAc = mas_db.MAS_AC.Where(ac => ac.AC_SK == MAS_AC.AC_SK).FirstOrDefault();
                updateAc.MAIN_AC = MAS_AC.MAIN_AC;
                updateAc.NM = MAS_AC.NM;
                updateAc.MAIN_AC_TP = MAS_AC.MAIN_AC_TP;
                updateAc.MAIN_AC_CGY = MAS_AC.MAIN_AC_CGY;
                updateAc.CLS = MAS_AC.CLS;
                updateAc.UDT_USR_ID = MAS_AC.UDT_USR_ID;

                updateAc.UDT_DT = DateTime.Now;
                // Modified state makes SaveChanges write every column of the row, not just the
                // changed ones.
                mas_db.Entry(updateAc).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();
                return Json(updateAc);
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
