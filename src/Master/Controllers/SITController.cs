/*
 * Serves the list, create and edit screens for site records in MAS_SITE, along with the JSON
 * endpoints behind them. The GET actions put the search value and lookup lists into ViewBag and
 * render views. The _SELECT, _INSERT and _UPDATE actions read or write through one entity context
 * owned by the controller and reply with JSON. Insert and update take their timestamps from the
 * server clock, and Dispose releases the context.
 */
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;

using System.Data;

namespace WelnoMex.Areas.Master.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using WelnoMex.Areas.Master.Models;
    public class SITController : Controller
    {
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        [HttpGet]
        public ActionResult MASSITDT01(string[] searchSiteid)
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            return View();
        }

        public ActionResult MASSITDT01_SELECT(String searchSiteid)
        {
            try {
                // WHERE 1=1 lets the optional filter be appended with AND without checking whether
                // it is the first condition.
                var viewSite = @" SELECT * FROM MAS_SITE WHERE 1=1";
                var parameters = new List<object>();

                // A null, empty or ALL value applies no filter, so every site is returned;
                // otherwise the match is partial, e.g. 01 finds A01 and 010.
                if (!String.IsNullOrEmpty(searchSiteid) && searchSiteid != "ALL")
                {
                    viewSite += " AND SITE_ID like @searchSiteid";
                    // The wildcards go into the parameter value, not the SQL text, so the input is
                    // bound instead of concatenated into the query.
                    parameters.Add(new SqlParameter("@searchSiteid", "%" + searchSiteid + "%"));
                }

                var MAS_SITE = mas_db.MAS_SITE.SqlQuery(viewSite, parameters.ToArray());

                return Json(new { MAS_SITE = MAS_SITE });
            } catch (Exception) {
                throw;
            }
        }


        //INSERT
        public ActionResult MASSITDT02(string[] searchSiteid)
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            return View();
        }

        [HttpPost]
        public ActionResult MASSITDT02_INSERT(MAS_SITE MAS_SITE)
        {
            try
            {

                // Only the fields copied below come from the posted model; the key and update
                // columns keep their defaults.
                MAS_SITE add = new MAS_SITE();

                add.SITE_ID = MAS_SITE.SITE_ID;
                add.SITE_NM_TH = MAS_SITE.SITE_NM_TH;
                add.SITE_NM_EN = MAS_SITE.SITE_NM_EN;
                add.CO_CODE = MAS_SITE.CO_CODE;
                add.CO_NM = MAS_SITE.CO_NM;
                add.TAX_BR = MAS_SITE.TAX_BR;
                add.SITE_NM_ABR = MAS_SITE.SITE_NM_ABR;
                add.SITE_LVL = MAS_SITE.SITE_LVL;
                add.ADR = MAS_SITE.ADR;
                add.F_BRDR = MAS_SITE.F_BRDR;
                add.F_PIG = MAS_SITE.F_PIG;

                // The creation time comes from the server clock, not from the posted data.
                add.CRT_DT = DateTime.Now;
                add.CRT_USR_ID = MAS_SITE.CRT_USR_ID;

                mas_db.Entry(add).State = EntityState.Added;
                mas_db.SaveChanges();

               
                return Json(add);
            }
            catch (Exception) {
                throw;
            }
        }

        //UPDATE
        public ActionResult MASSITDT03(int SITE_SK, string[] searchSiteid)
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();

            var viewSite = @" SELECT * FROM MAS_SITE";

            // The raw query returns all sites, and the SITE_SK filter then runs in memory; if no
            // row matches, the view receives null.
            var query = mas_db.MAS_SITE.SqlQuery(viewSite).Where(s => s.SITE_SK == SITE_SK).FirstOrDefault();
            return View(query);

        }


        [HttpPost]
        public ActionResult MASSITDT03_UPDATE(MAS_SITE MAS_SITE)
        {
            try
            {
                // The posted SITE_SK must match a stored row; otherwise up is null and the first
                // assignment throws.
                var up = mas_db.MAS_SITE.Where(s => s.SITE_SK == MAS_SITE.SITE_SK ).FirstOrDefault();
               
                up.SITE_ID = MAS_SITE.SITE_ID;
                up.SITE_NM_TH = MAS_SITE.SITE_NM_TH;
                up.SITE_NM_EN = MAS_SITE.SITE_NM_EN;
                up.CO_CODE = MAS_SITE.CO_CODE;
                up.CO_NM = MAS_SITE.CO_NM;
                up.TAX_BR = MAS_SITE.TAX_BR;
                up.SITE_NM_ABR = MAS_SITE.SITE_NM_ABR;
                up.SITE_LVL = MAS_SITE.SITE_LVL;
                up.ADR = MAS_SITE.ADR;
                up.F_BRDR = MAS_SITE.F_BRDR;
                up.F_PIG = MAS_SITE.F_PIG;
                up.UDT_DT = DateTime.Now;
                up.UDT_USR_ID = MAS_SITE.UDT_USR_ID;

                // Marking the whole entity Modified writes every column; the creation fields keep
                // the values loaded from the database.
                mas_db.Entry(up).State = EntityState.Modified;
                mas_db.SaveChanges();

                return Json(up);

            }
            catch (Exception) {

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
