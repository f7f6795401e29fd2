/*
 * Serves the customer address screens over MAS_CST_ADR through one context, mas_db, owned by the
 * controller and disposed with it. MASADRDT01 and MASADRDT01_SELECT show and search addresses by
 * CS_AC_NBR, MASADRDT02 with MASADRDT02_INSERT create an address, and MASADRDT03 with
 * MASADRDT03_UPDATE load one by CST_ADR_SK and save its edits. The entry and edit views also get
 * the full MAS_CST list, and every write stamps the server time and saves at once.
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
    /// 주소부 컨트롤러
    /// </summary>
    public class ADRController : Controller
    {
        //Master DB 커넥트
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        /// <summary>
        /// 주소부 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASADRDT01(string searchAddress)
        {

            ViewBag.searchAddress = searchAddress;
            ViewBag.MAS_CST_ADR = mas_db.MAS_CST_ADR.ToList();
            return View();
        }

        /// <summary>
        /// 주소부 조회
        /// </summary>
        /// <returns></returns>
        public ActionResult MASADRDT01_SELECT(string searchAddress)
        {
            try
            {
                string query = "SELECT * FROM MAS_CST_ADR WHERE 1=1";
                List<object> parameters = new List<object>();

                // A null, empty or "ALL" value returns every address; anything else narrows the
                // search.
                if (!string.IsNullOrEmpty(searchAddress) && searchAddress != "ALL")
                {
                    // The wildcards are joined inside SQL, so the text stays a bound parameter
                    // (@p0 is the first array item); a value of "12" matches account numbers such
                    // as "120" and "312".
                    query += " AND CS_AC_NBR like '%' + @p0 + '%'";
                    parameters.Add(searchAddress);
                }

                var selectResult = mas_db.MAS_CST_ADR.SqlQuery(query, parameters.ToArray());
                // Rows are read when the JSON is written, under a selectResult property; without
                // JsonRequestBehavior.AllowGet, only non-GET requests get this body.
                return Json(new { selectResult });
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 주소부 등록 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASADRDT02(string[] searchAddress)
        {
            ViewBag.searchAddress = searchAddress;
            // The MAS_CST rows are passed to the entry view in ViewBag.
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();

            return View();
        }

        /// <summary>
        /// 주소부 INSERT
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MASADRDT02_INSERT(MAS_CST_ADR MAS_CST_ADR)
        {
            try
            {
                // Builds a fresh entity from the posted fields, so only these columns and the
                // server-set creation time are saved; CST_ADR_SK is not copied.
                MAS_CST_ADR saveData = new MAS_CST_ADR();
                      
                saveData.CS_AC_NBR = MAS_CST_ADR.CS_AC_NBR;
                saveData.ADR_NM = MAS_CST_ADR.ADR_NM;
                saveData.LO_RL = MAS_CST_ADR.LO_RL;
                saveData.CTY_RGON = MAS_CST_ADR.CTY_RGON;
                saveData.STR = MAS_CST_ADR.STR;
                saveData.CITY = MAS_CST_ADR.CITY;
                saveData.CNTY = MAS_CST_ADR.CNTY;
                saveData.STE = MAS_CST_ADR.STE;
                saveData.ZIP_CODE = MAS_CST_ADR.ZIP_CODE;
                saveData.BLD_CMPM = MAS_CST_ADR.BLD_CMPM;
                saveData.STR_NBR = MAS_CST_ADR.STR_NBR;
            
                saveData.CRT_USR_ID = MAS_CST_ADR.CRT_USR_ID;
                saveData.CRT_DT = DateTime.Now;

                // Added state turns SaveChanges into an INSERT of this one row.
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
        /// 주소부 수정 뷰
        /// </summary>
        /// <returns></returns>
        public ActionResult MASADRDT03(int CST_ADR_SK, string[] searchAddress)
        {
            ViewBag.searchAddress = searchAddress;
            // The edit view gets the same MAS_CST list as the entry view.
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();

            string query = "SELECT * FROM MAS_CST_ADR";

            // SqlQuery fetches all address rows and the CST_ADR_SK filter runs in memory; the view
            // receives null if no row matches.
            var selectResult = mas_db.MAS_CST_ADR.SqlQuery(query).Where(a => a.CST_ADR_SK == CST_ADR_SK).FirstOrDefault();
            return View(selectResult);
        }


        /// <summary>
        /// 주소부 수정
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MASADRDT03_UPDATE(MAS_CST_ADR MAS_CST_ADR)
        {
            try
            {
                // Reads the stored row by key and overwrites the editable fields; CRT_USR_ID and
                // CRT_DT are left alone, so the creation stamp survives edits.
                var updateCstAdr = mas_db.MAS_CST_ADR.Where(a => a.CST_ADR_SK == MAS_CST_ADR.CST_ADR_SK).FirstOrDefault();
                updateCstAdr.CS_AC_NBR = MAS_CST_ADR.CS_AC_NBR;
                updateCstAdr.ADR_NM = MAS_CST_ADR.ADR_NM;
                updateCstAdr.LO_RL = MAS_CST_ADR.LO_RL;
                updateCstAdr.CTY_RGON = MAS_CST_ADR.CTY_RGON;
                updateCstAdr.STR = MAS_CST_ADR.STR;
                updateCstAdr.CITY = MAS_CST_ADR.CITY;
                updateCstAdr.CNTY = MAS_CST_ADR.CNTY;
                updateCstAdr.STE = MAS_CST_ADR.STE;
                updateCstAdr.ZIP_CODE = MAS_CST_ADR.ZIP_CODE;
                updateCstAdr.BLD_CMPM = MAS_CST_ADR.BLD_CMPM;
                updateCstAdr.STR_NBR = MAS_CST_ADR.STR_NBR;
                updateCstAdr.UDT_USR_ID = MAS_CST_ADR.UDT_USR_ID;
                updateCstAdr.UDT_DT = DateTime.Now;

                // With Modified state, every column of the row is written back, including the
                // unchanged ones.
                mas_db.Entry(updateCstAdr).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();

                return Json(updateCstAdr);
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
                // Frees the shared context when MVC disposes the controller.
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
