/*
 * An MVC controller for listing, creating and editing MAS_BRDR_GGP rows through one Entity
 * Framework context held per controller instance. The list page MASBGPDT01 and the edit page
 * MASBGPDT03 copy the caller's search values into ViewBag. This lets the views keep the filter
 * state. MASBGPDT01_SELECT builds a filtered query and returns its rows as JSON. The INSERT and
 * UPDATE actions copy posted fields onto an entity, save it and echo it back as JSON.
 */
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Master.Controllers
{
    public class BGPController : Controller
    {
        // GET: Master/BGP
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        public ActionResult MASBGPDT01(String[] searchBreederId, String searchGender, String searchDateOfbirth)
        {

            ViewBag.searchBreederId = searchBreederId;
            ViewBag.searchGender = searchGender;
            ViewBag.searchDateOfbirth = searchDateOfbirth;
            // Loads the whole table so the view has every row available.
            ViewBag.MAS_BRDR_GGP = mas_db.MAS_BRDR_GGP.ToList();
            return View();
        }

        /// <summary>
        /// The Json call below does not allow GET, so MVC rejects GET requests to this action and
        /// it answers only other verbs such as POST.
        /// </summary>
        public ActionResult MASBGPDT01_SELECT(String searchBreederId, String searchGender, String searchDateOfbirth)
        {
            try
            {
                // Starting from "WHERE 1=1" lets each filter append its own " AND ..." clause
                // whether or not an earlier one was added.
                string _query0 = "SELECT * FROM MAS_BRDR_GGP WHERE 1=1";
                var parameters = new List<object>();


                if (!String.IsNullOrEmpty(searchBreederId) && searchBreederId != "ALL")
                {
                    // Each placeholder index is the current parameter count, so indexes stay
                    // contiguous whichever filters apply. For example, breeder "A1" plus gender
                    // "F" gives "BRDR_ID like {0} AND GND = {1}" with parameters "%A1%" and "F".
                    _query0 += " AND BRDR_ID like {" + parameters.Count + "}";
                    // Wrapping the value in % makes this a substring match rather than an exact
                    // one.
                    parameters.Add("%" + searchBreederId + "%");
                }

                if (!String.IsNullOrEmpty(searchGender) && searchGender != "ALL")
                {
                    _query0 += " AND GND = {" + parameters.Count + "}";
                    parameters.Add(searchGender);
                }

                if (!String.IsNullOrEmpty(searchDateOfbirth))
                {
                    _query0 += " AND DOB = {" + parameters.Count + "}";
                    parameters.Add(String.Format("{0:yyyy-MM-dd}", searchDateOfbirth));
                }

                // The SQL runs when the JSON result enumerates theData, while the context is still
                // open.
                var theData = mas_db.MAS_BRDR_GGP.SqlQuery(_query0, parameters.ToArray());
                return Json(new { data = theData });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public ActionResult MASBGPDT02(String[] searchBreederId)
        {
            ViewBag.searchBreederId = searchBreederId;
            return View();
        }

        [HttpPost]
        public ActionResult MASBGPDT02_INSERT(MAS_BRDR_GGP MAS_BRDR_GGP)
        {
            try
            {
                // BRDR_GGP_SK is not copied onto the new entity, so the posted key value is not
                // used for the insert.
                MAS_BRDR_GGP db = new MAS_BRDR_GGP();


                db.BRDR_ID = MAS_BRDR_GGP.BRDR_ID;
                db.BRDR_ID_ORIG = MAS_BRDR_GGP.BRDR_ID_ORIG;
                db.LINE = MAS_BRDR_GGP.LINE;
                db.GNE = MAS_BRDR_GGP.GNE;
                db.GND = MAS_BRDR_GGP.GND;
                db.BLOOD_LVL = MAS_BRDR_GGP.BLOOD_LVL;
                db.FTHR_BRDR_ID = MAS_BRDR_GGP.FTHR_BRDR_ID;
                db.MTHR_BRDR_ID = MAS_BRDR_GGP.MTHR_BRDR_ID;
                db.DOB = MAS_BRDR_GGP.DOB;
                db.BRST_LEFT = MAS_BRDR_GGP.BRST_LEFT;
                db.BRST_RGHT = MAS_BRDR_GGP.BRST_RGHT;
                db.DT_RCVD = MAS_BRDR_GGP.DT_RCVD;
                db.DT_USED = MAS_BRDR_GGP.DT_USED;
                db.WGHT_RCVD = MAS_BRDR_GGP.WGHT_RCVD;
                db.ADG = MAS_BRDR_GGP.ADG;
                db.FCR = MAS_BRDR_GGP.FCR;
                db.GNE = MAS_BRDR_GGP.GNE;
                db.INDEX = MAS_BRDR_GGP.INDEX;
                db.INDEX_F = MAS_BRDR_GGP.INDEX_F;
                db.INBRD = MAS_BRDR_GGP.INBRD;
                db.REM = MAS_BRDR_GGP.REM;
                db.ST = MAS_BRDR_GGP.ST;


                // Marking the entry Added makes SaveChanges issue an INSERT for it.
                mas_db.Entry(db).State = EntityState.Added;
                mas_db.SaveChanges();

                return Json(db);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public ActionResult MASBGPDT03(int BRDR_GGP_SK, String[] searchBreederId)
        {
            ViewBag.searchBreederId = searchBreederId;
            ViewBag.MAS_BRDR_GGP = mas_db.MAS_BRDR_GGP.ToList();

            string _query1 = "SELECT * FROM MAS_BRDR_GGP";
            // The SQL reads every row, and the key filter is applied in memory afterwards. When no
            // row matches, FirstOrDefault gives null and the view receives a null model.
            var db = mas_db.MAS_BRDR_GGP.SqlQuery(_query1).Where(d => d.BRDR_GGP_SK == BRDR_GGP_SK).FirstOrDefault();
            return View(db);
        }

        [HttpPost]
        public ActionResult MASBGPDT03_UPDATE(MAS_BRDR_GGP MAS_BRDR_GGP)
        {
            try
            {
                // When no row has the posted key, db is null and the first assignment below
                // throws, which the catch rethrows.
                var db = mas_db.MAS_BRDR_GGP.Where(d => d.BRDR_GGP_SK == MAS_BRDR_GGP.BRDR_GGP_SK).FirstOrDefault();

                db.BRDR_ID = MAS_BRDR_GGP.BRDR_ID;
                db.BRDR_ID_ORIG = MAS_BRDR_GGP.BRDR_ID_ORIG;
                db.LINE = MAS_BRDR_GGP.LINE;
                db.GNE = MAS_BRDR_GGP.GNE;
                db.GND = MAS_BRDR_GGP.GND;
                db.BLOOD_LVL = MAS_BRDR_GGP.BLOOD_LVL;
                db.FTHR_BRDR_ID = MAS_BRDR_GGP.FTHR_BRDR_ID;
                db.MTHR_BRDR_ID = MAS_BRDR_GGP.MTHR_BRDR_ID;
                db.DOB = MAS_BRDR_GGP.DOB;
                db.BRST_LEFT = MAS_BRDR_GGP.BRST_LEFT;
                db.BRST_RGHT = MAS_BRDR_GGP.BRST_RGHT;
                db.DT_RCVD = MAS_BRDR_GGP.DT_RCVD;
                db.DT_USED = MAS_BRDR_GGP.DT_USED;
                db.WGHT_RCVD = MAS_BRDR_GGP.WGHT_RCVD;
                db.ADG = MAS_BRDR_GGP.ADG;
                db.FCR = MAS_BRDR_GGP.FCR;
                db.GNE = MAS_BRDR_GGP.GNE;
                db.INDEX = MAS_BRDR_GGP.INDEX;
                db.INDEX_F = MAS_BRDR_GGP.INDEX_F;
                db.INBRD = MAS_BRDR_GGP.INBRD;
                db.REM = MAS_BRDR_GGP.REM;
                db.ST = MAS_BRDR_GGP.ST;


                // Setting the state to Modified marks every property changed, so all copied
                // columns are written in the UPDATE.
                mas_db.Entry(db).State = EntityState.Modified;
                mas_db.SaveChanges();

                return Json(db);

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the context created with the controller, only on the managed-dispose
                // path.
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
