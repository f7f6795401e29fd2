/*
 * Serves list, create and edit screens for customer account rows through one Entity Framework
 * context that lives as long as the controller instance. The list page puts every customer in the
 * view bag, and a separate action returns its rows as JSON, filtered on YOUR_AC_NBR. The create
 * and edit actions copy the posted fields onto an entity one by one, stamp the user and the server
 * time, save it and return the stored row as JSON. The search value travels into each view so the
 * view gets it back.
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
    public class CSTController : Controller
    {
        /// <summary>
        /// Created with the controller and released in Dispose, so every action in one request
        /// shares this context.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        public ActionResult MASCSTDT01(string searchAccount)
        {
            ViewBag.searchAccount = searchAccount;
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();
            return View();
        }

        /// <summary>
        /// Unlike the create and edit actions, this one takes the search term as a single string,
        /// not an array.
        /// </summary>
        public ActionResult MASCSTDT01_SELECT(string searchAccount)
        {
            try
            {
                string sql_query = "SELECT * FROM MAS_CST WHERE 1=1";
                List<object> parameters = new List<object>();

                // An empty value or the literal ALL keeps the 1=1 base clause and returns every
                // customer. Otherwise 123 becomes %123% and is bound as @p0, so it matches any
                // YOUR_AC_NBR containing 123.
                if (!String.IsNullOrEmpty(searchAccount) && searchAccount != "ALL")
                {
                    sql_query += " AND YOUR_AC_NBR like @p0";
                    parameters.Add("%" + searchAccount + "%");
                }

                // The query is deferred and runs when the JSON serializer enumerates it, while the
                // context is still open.
                var d = mas_db.MAS_CST.SqlQuery(sql_query, parameters.ToArray());
                return Json(new { data = d });
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult MASCSTDT02(string[] searchAccount)
        {
            ViewBag.searchAccount = searchAccount;
            return View();
        }

        [HttpPost]
        public ActionResult MASCSTDT02_INSERT(MAS_CST MAS_CST)
        {
            try
            {
                // A fresh entity gets only the fields listed here, so a posted CST_SK or CRT_DT is
                // ignored and the update fields stay unset. Any field added to MAS_CST must also
                // be copied here and in the update action, or it is silently dropped.
                MAS_CST mas_cst = new MAS_CST();
                mas_cst.AC_NBR = MAS_CST.AC_NBR;
                mas_cst.YOUR_AC_NBR = MAS_CST.YOUR_AC_NBR;
                mas_cst.PTY_TP = MAS_CST.PTY_TP;
                mas_cst.NM = MAS_CST.NM;
                mas_cst.NM_ALS = MAS_CST.NM_ALS;
                mas_cst.PSN_TTL = MAS_CST.PSN_TTL;
                mas_cst.FRST_NM = MAS_CST.FRST_NM;
                mas_cst.LAST_NM = MAS_CST.LAST_NM;
                mas_cst.DSPL_AS = MAS_CST.DSPL_AS;
                mas_cst.CS_GRP = MAS_CST.CS_GRP;
                mas_cst.CS_CL_GRP = MAS_CST.CS_CL_GRP;
                mas_cst.LNG_ID = MAS_CST.LNG_ID;
                mas_cst.PH_NM = MAS_CST.PH_NM;
                mas_cst.PH = MAS_CST.PH;
                mas_cst.TEL_FAX_NM = MAS_CST.TEL_FAX_NM;
                mas_cst.TEL_FAX = MAS_CST.TEL_FAX;
                mas_cst.EMAIL_NM = MAS_CST.EMAIL_NM;
                mas_cst.EMAIL = MAS_CST.EMAIL;
                mas_cst.LINE_OF_BSN_ID = MAS_CST.LINE_OF_BSN_ID;
                mas_cst.CCY = MAS_CST.CCY;
                mas_cst.CR_MAX = MAS_CST.CR_MAX;
                mas_cst.TAX_GRP = MAS_CST.TAX_GRP;
                mas_cst.PRC_GRP = MAS_CST.PRC_GRP;
                mas_cst.LINE_DISC = MAS_CST.LINE_DISC;
                mas_cst.VAT_NBR = MAS_CST.VAT_NBR;
                mas_cst.PYMT_TERM_ID = MAS_CST.PYMT_TERM_ID;
                mas_cst.PYMT_MODE = MAS_CST.PYMT_MODE;
                mas_cst.BNK_AC = MAS_CST.BNK_AC;
                mas_cst.TAX_WHLD_CLC = MAS_CST.TAX_WHLD_CLC;
                mas_cst.TAX_WHLD_GRP = MAS_CST.TAX_WHLD_GRP;
                mas_cst.DLV_MODE = MAS_CST.DLV_MODE;
                mas_cst.DFLT_DIM_STR = MAS_CST.DFLT_DIM_STR;
                mas_cst.CRT_USR_ID = MAS_CST.CRT_USR_ID;
                // The creation time comes from the server clock, not from the form.
                mas_cst.CRT_DT = DateTime.Now;
                // Marking the entity Added makes SaveChanges insert it. If the save throws, the
                // exception reaches the caller and no JSON is returned.
                mas_db.Entry(mas_cst).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();
                return Json(mas_cst);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult MASCSTDT03(int CST_SK, string[] searchAccount)
        {
            ViewBag.searchAccount = searchAccount;
            // This full list is read separately from the lookup below, so the table is queried
            // twice per request.
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();
            string sql_query = "SELECT * FROM MAS_CST";
            // The raw query fetches every customer and the key filter runs in memory; when no row
            // matches, the view gets a null model.
            var MAS_CST = mas_db.MAS_CST.SqlQuery(sql_query).Where(h => h.CST_SK == CST_SK).FirstOrDefault();
            return View(MAS_CST);
        }

        [HttpPost]
        public ActionResult MASCSTDT03_UPDATE(MAS_CST MAS_CST)
        {
            try
            {
                // The row is loaded and tracked before being overwritten. CST_SK must match an
                // existing row, because a null result fails at the first assignment.
                var MAS_CST1 = mas_db.MAS_CST.Where(c => c.CST_SK == MAS_CST.CST_SK).FirstOrDefault();
                MAS_CST1.AC_NBR = MAS_CST.AC_NBR;
                MAS_CST1.YOUR_AC_NBR = MAS_CST.YOUR_AC_NBR;
                MAS_CST1.PTY_TP = MAS_CST.PTY_TP;
                MAS_CST1.NM = MAS_CST.NM;
                MAS_CST1.NM_ALS = MAS_CST.NM_ALS;
                MAS_CST1.PSN_TTL = MAS_CST.PSN_TTL;
                MAS_CST1.FRST_NM = MAS_CST.FRST_NM;
                MAS_CST1.LAST_NM = MAS_CST.LAST_NM;
                MAS_CST1.DSPL_AS = MAS_CST.DSPL_AS;
                MAS_CST1.CS_GRP = MAS_CST.CS_GRP;
                MAS_CST1.CS_CL_GRP = MAS_CST.CS_CL_GRP;
                MAS_CST1.LNG_ID = MAS_CST.LNG_ID;
                MAS_CST1.PH_NM = MAS_CST.PH_NM;
                MAS_CST1.PH = MAS_CST.PH;
                MAS_CST1.TEL_FAX_NM = MAS_CST.TEL_FAX_NM;
                MAS_CST1.TEL_FAX = MAS_CST.TEL_FAX;
                MAS_CST1.EMAIL_NM = MAS_CST.EMAIL_NM;
                MAS_CST1.EMAIL = MAS_CST.EMAIL;
                MAS_CST1.LINE_OF_BSN_ID = MAS_CST.LINE_OF_BSN_ID;
                MAS_CST1.CCY = MAS_CST.CCY;
                MAS_CST1.CR_MAX = MAS_CST.CR_MAX;
                MAS_CST1.TAX_GRP = MAS_CST.TAX_GRP;
                MAS_CST1.PRC_GRP = MAS_CST.PRC_GRP;
                MAS_CST1.LINE_DISC = MAS_CST.LINE_DISC;
                MAS_CST1.VAT_NBR = MAS_CST.VAT_NBR;
                MAS_CST1.PYMT_TERM_ID = MAS_CST.PYMT_TERM_ID;
                MAS_CST1.PYMT_MODE = MAS_CST.PYMT_MODE;
                MAS_CST1.BNK_AC = MAS_CST.BNK_AC;
                MAS_CST1.TAX_WHLD_CLC = MAS_CST.TAX_WHLD_CLC;
                MAS_CST1.TAX_WHLD_GRP = MAS_CST.TAX_WHLD_GRP;
                MAS_CST1.DLV_MODE = MAS_CST.DLV_MODE;
                MAS_CST1.DFLT_DIM_STR = MAS_CST.DFLT_DIM_STR;
                // The updating user comes from the posted form and the time from the server clock.
                // The creation fields keep the values loaded from the database.
                MAS_CST1.UDT_USR_ID = MAS_CST.UDT_USR_ID;
                MAS_CST1.UDT_DT = DateTime.Now;
                // Marking the entity Modified makes SaveChanges write every column, including the
                // untouched creation fields.
                mas_db.Entry(MAS_CST1).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();
                return Json(MAS_CST1);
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
