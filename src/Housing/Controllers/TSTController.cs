/*
 * Serves a quality-test screen for housings, reading lookups from a master-data context and test
 * data from a housing context, both created with the controller and shared by its actions. The
 * page action renders lookup lists together with the filters it was called with, and a JSON GET
 * supplies housing id/code pairs for a chosen type code. A POST turns the same four filters into
 * strings for the GET_QLY_TST query and returns its rows. Another POST writes posted test results
 * one by one, updating the row that matches site, housing, test type and date, or inserting one
 * with the next id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Master.Models;
using Microsoft.Ajax.Utilities;
using WelnoMex.Areas.Housing.Models;

namespace WelnoMex.Areas.Housing.Controllers
{
    public class TSTController : Controller
    {
        /// <summary>
        /// mas_db reads sites and housings; hsg_db reads quality-test data and writes
        /// AVY_QLY_TST_PGGRY rows.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        // GET: Housing/TST
        public ActionResult QLYTSTDT01(string typeSelect, string siteId, string[] housingId, string testDate)
        {
            // The incoming filters go back to the view unchanged so it can show the selection it
            // was called with; housingId stays an array here, unlike in the SELECT action.
            ViewBag.typeSelect = typeSelect;
            ViewBag.siteId = siteId;
            ViewBag.housingId = housingId;
            ViewBag.testDate = testDate;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            // Only housings whose HSG_TP_CODE is "B" are listed on this page; GET_HOUSING serves
            // any other type code.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(h => h.HSG_TP_CODE == "B").ToList(); 
            // DistinctBy from Microsoft.Ajax.Utilities works on the enumerated sequence, so all
            // CTRL_QLY_TST rows are read and one row per QLY_TST_TP is kept in memory for the
            // test-type list.
            ViewBag.CTRL_QLY_TST = hsg_db.CTRL_QLY_TST.DistinctBy(cqt => cqt.QLY_TST_TP).ToList();
            return View();
        }

        [HttpGet]
        public JsonResult GET_HOUSING(string HSGTypeCode)
        {
            // Returns only id and code per housing of the requested type; a type with two housings
            // yields a two-element array, and an unknown code yields an empty one.
            var query = from HSG in mas_db.MAS_HSG.Where(h => h.HSG_TP_CODE == HSGTypeCode)
                        select new { HSG_ID = HSG.HSG_ID, HSG_CODE = HSG.HSG_CODE };
            var data = query.ToList();
            // AllowGet is needed because MVC's Json result refuses GET requests otherwise.
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult QLYTSTDT01_SELECT(string typeSelect, string siteId, string[] housingId, string testDate)
        {
            try
            {
                // Each filter defaults to an empty string so GET_QLY_TST never receives null; an
                // absent or empty argument is passed as "".
                string condition_typeSelect = "";
                string condition_siteId = "";
                string condition_housingId = "";
                string condition_testDate = "";

                if (!string.IsNullOrEmpty(typeSelect)) { condition_typeSelect = typeSelect; }
                if (!string.IsNullOrEmpty(siteId)) { condition_siteId = siteId; }
                // Selected housings go as one comma-separated string, e.g. {"12","15"} becomes
                // "12,15"; a single choice has no comma, and an empty array gives "".
                if (housingId != null) { condition_housingId = string.Join(",",housingId); }
                if (!string.IsNullOrEmpty(testDate)) { condition_testDate = testDate; }

                // GET_QLY_TST does the filtering; ToList runs it before the result is serialized.
                var data = hsg_db.GET_QLY_TST(condition_typeSelect, condition_siteId,
                                                     condition_housingId, condition_testDate).ToList();
                // Rows are wrapped in a Data property, so callers read response.Data rather than a
                // bare array.
                return Json(new { Data = data }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult QLYTSTDT01_INSERT(List<AVY_QLY_TST_PGGRY> AVY_QLY_TST_PGGRY)
        {
            try
            {
                // Each posted row is saved on its own, so if one throws, the rows before it are
                // already stored; a null list throws before any write, and an empty list writes
                // nothing.
                foreach (AVY_QLY_TST_PGGRY field in AVY_QLY_TST_PGGRY)
                {
                    // The next id is 1 for an empty table, otherwise the current maximum plus one:
                    // with ids up to 41, the first new row gets 42, and because SaveChanges runs
                    // inside the loop, the next insert reads 42 and gets 43.
                    int AVY_QLY_TST_PGGRY_ID = 1;
                    // Any existing row switches to the Max query; ToList reads the table before
                    // FirstOrDefault checks it.
                    var getMaxIDOrFirst = hsg_db.AVY_QLY_TST_PGGRY.ToList().FirstOrDefault();
                    if (getMaxIDOrFirst != null) {
                        //get running code by Max(AVY_QLY_TST_PGGRY_ID)
                        AVY_QLY_TST_PGGRY_ID = hsg_db.AVY_QLY_TST_PGGRY.Max(aqt => aqt.AVY_QLY_TST_PGGRY_ID) + 1;
                    }
                    // Site, housing, test type and test date together identify an existing result;
                    // a match is updated in place instead of being added again.
                    var getRowOrFirst = hsg_db.AVY_QLY_TST_PGGRY.Where(s => s.SITE_ID == field.SITE_ID
                                                                        && s.HSG_ID == field.HSG_ID
                                                                        && s.QLY_TST_TP == field.QLY_TST_TP
                                                                        && s.DT_QLY_TST == field.DT_QLY_TST)
                                                            .FirstOrDefault();
                    // New rows take the id computed above; the update branch keeps the row's
                    // stored id.
                    if (getRowOrFirst == null)
                    {
                        var data = new AVY_QLY_TST_PGGRY();

                        data.AVY_QLY_TST_PGGRY_ID = AVY_QLY_TST_PGGRY_ID;
                        data.SITE_ID = field.SITE_ID;
                        data.HSG_ID = field.HSG_ID;
                        data.QLY_TST_TP = field.QLY_TST_TP;
                        data.WK = field.WK;
                        data.DT_QLY_TST = field.DT_QLY_TST;
                        data.WGHT_RNG_AMT_1 = field.WGHT_RNG_AMT_1;

                        data.WGHT_RNG_AMT_2 = field.WGHT_RNG_AMT_2;
                        data.WGHT_RNG_AMT_3 = field.WGHT_RNG_AMT_3;
                        data.WGHT_RNG_AMT_4 = field.WGHT_RNG_AMT_4;
                        data.WGHT_RNG_AMT_5 = field.WGHT_RNG_AMT_5;
                        data.WGHT_RNG_AMT_6 = field.WGHT_RNG_AMT_6;
                        data.WGHT_RNG_AMT_7 = field.WGHT_RNG_AMT_7;
                        data.TOT_AMT = field.TOT_AMT;
                        data.NOT_QUL_CAUS_AMT_1 = field.NOT_QUL_CAUS_AMT_1;
                        data.NOT_QUL_CAUS_AMT_2 = field.NOT_QUL_CAUS_AMT_2;
                        data.NOT_QUL_CAUS_AMT_3 = field.NOT_QUL_CAUS_AMT_3;
                        data.NOT_QUL_CAUS_AMT_4 = field.NOT_QUL_CAUS_AMT_4;
                        data.NOT_QUL_CAUS_AMT_5 = field.NOT_QUL_CAUS_AMT_5;
                        data.NOT_QUL_CAUS_AMT_6 = field.NOT_QUL_CAUS_AMT_6;
                        data.NOT_QUL_CAUS_AMT_7 = field.NOT_QUL_CAUS_AMT_7;
                        data.NOT_QUL_CAUS_AMT_8 = field.NOT_QUL_CAUS_AMT_8;
                        data.NOT_QUL_CAUS_AMT_9 = field.NOT_QUL_CAUS_AMT_9;
                        data.NOT_QUL_CAUS_AMT_10 = field.NOT_QUL_CAUS_AMT_10;
                        data.NOT_QUL_TOT_AMT = field.NOT_QUL_TOT_AMT;
                        data.NET_TOT_AMT = field.NET_TOT_AMT;

                        // The abnormal-type amounts, their totals and REM are copied only for
                        // these two test types; for any other type a new row leaves them at their
                        // defaults.
                        if (field.QLY_TST_TP == "PD0122" || field.QLY_TST_TP == "PD0142")
                        {
                            data.ABRM_TP_AMT_1 = field.ABRM_TP_AMT_1;
                            data.ABRM_TP_AMT_2 = field.ABRM_TP_AMT_2;
                            data.ABRM_TP_AMT_3 = field.ABRM_TP_AMT_3;
                            data.ABRM_TP_AMT_4 = field.ABRM_TP_AMT_4;
                            data.ABRM_TP_AMT_5 = field.ABRM_TP_AMT_5;
                            data.ABRM_TP_AMT_6 = field.ABRM_TP_AMT_6;
                            data.ABRM_TP_AMT_7 = field.ABRM_TP_AMT_7;
                            data.ABRM_TP_AMT_8 = field.ABRM_TP_AMT_8;
                            data.ABRM_TP_AMT_9 = field.ABRM_TP_AMT_9;
                            data.ABRM_TP_AMT_10 = field.ABRM_TP_AMT_10;
                            // Amounts 11 to 14 are taken only for the second type, so the first
                            // type carries ten abnormal-type amounts.
                            if (field.QLY_TST_TP == "PD0142")
                            {
                                data.ABRM_TP_AMT_11 = field.ABRM_TP_AMT_11;
                                data.ABRM_TP_AMT_12 = field.ABRM_TP_AMT_12;
                                data.ABRM_TP_AMT_13 = field.ABRM_TP_AMT_13;
                                data.ABRM_TP_AMT_14 = field.ABRM_TP_AMT_14;
                            }
                            data.ABRM_TOT_AMT = field.ABRM_TOT_AMT;
                            data.ABRM_TP_TOT_AMT = field.ABRM_TP_TOT_AMT;
                            data.REM = field.REM;
                        }

                        // The creator id is the constant 1, and the time comes from the server's
                        // local clock.
                        data.CRT_USR_ID = 1;
                        data.CRT_DT = DateTime.Now;


                        // Marking the entity Added makes SaveChanges issue an insert with the id
                        // assigned above.
                        hsg_db.Entry(data).State = System.Data.Entity.EntityState.Added;
                        hsg_db.SaveChanges();
                    }else if (getRowOrFirst != null)
                    {
                        // The key fields are reassigned from the posted row, but they already
                        // match, because the lookup found the row by them.
                        getRowOrFirst.SITE_ID = field.SITE_ID;
                        getRowOrFirst.HSG_ID = field.HSG_ID;
                        getRowOrFirst.QLY_TST_TP = field.QLY_TST_TP;
                        getRowOrFirst.WK = field.WK;
                        getRowOrFirst.DT_QLY_TST = field.DT_QLY_TST;
                        getRowOrFirst.WGHT_RNG_AMT_1 = field.WGHT_RNG_AMT_1;

                        getRowOrFirst.WGHT_RNG_AMT_2 = field.WGHT_RNG_AMT_2;
                        getRowOrFirst.WGHT_RNG_AMT_3 = field.WGHT_RNG_AMT_3;
                        getRowOrFirst.WGHT_RNG_AMT_4 = field.WGHT_RNG_AMT_4;
                        getRowOrFirst.WGHT_RNG_AMT_5 = field.WGHT_RNG_AMT_5;
                        getRowOrFirst.WGHT_RNG_AMT_6 = field.WGHT_RNG_AMT_6;
                        getRowOrFirst.WGHT_RNG_AMT_7 = field.WGHT_RNG_AMT_7;
                        getRowOrFirst.TOT_AMT = field.TOT_AMT;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_1 = field.NOT_QUL_CAUS_AMT_1;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_2 = field.NOT_QUL_CAUS_AMT_2;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_3 = field.NOT_QUL_CAUS_AMT_3;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_4 = field.NOT_QUL_CAUS_AMT_4;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_5 = field.NOT_QUL_CAUS_AMT_5;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_6 = field.NOT_QUL_CAUS_AMT_6;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_7 = field.NOT_QUL_CAUS_AMT_7;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_8 = field.NOT_QUL_CAUS_AMT_8;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_9 = field.NOT_QUL_CAUS_AMT_9;
                        getRowOrFirst.NOT_QUL_CAUS_AMT_10 = field.NOT_QUL_CAUS_AMT_10;
                        getRowOrFirst.NOT_QUL_TOT_AMT = field.NOT_QUL_TOT_AMT;
                        getRowOrFirst.NET_TOT_AMT = field.NET_TOT_AMT;

                        // For other test types, the stored abnormal-type values and REM stay as
                        // they were.
                        if (field.QLY_TST_TP == "PD0122" || field.QLY_TST_TP == "PD0142")
                        {
                            getRowOrFirst.ABRM_TP_AMT_1 = field.ABRM_TP_AMT_1;
                            getRowOrFirst.ABRM_TP_AMT_2 = field.ABRM_TP_AMT_2;
                            getRowOrFirst.ABRM_TP_AMT_3 = field.ABRM_TP_AMT_3;
                            getRowOrFirst.ABRM_TP_AMT_4 = field.ABRM_TP_AMT_4;
                            getRowOrFirst.ABRM_TP_AMT_5 = field.ABRM_TP_AMT_5;
                            getRowOrFirst.ABRM_TP_AMT_6 = field.ABRM_TP_AMT_6;
                            getRowOrFirst.ABRM_TP_AMT_7 = field.ABRM_TP_AMT_7;
                            getRowOrFirst.ABRM_TP_AMT_8 = field.ABRM_TP_AMT_8;
                            getRowOrFirst.ABRM_TP_AMT_9 = field.ABRM_TP_AMT_9;
                            getRowOrFirst.ABRM_TP_AMT_10 = field.ABRM_TP_AMT_10;
                            if (field.QLY_TST_TP == "PD0142")
                            {
                                getRowOrFirst.ABRM_TP_AMT_11 = field.ABRM_TP_AMT_11;
                                getRowOrFirst.ABRM_TP_AMT_12 = field.ABRM_TP_AMT_12;
                                getRowOrFirst.ABRM_TP_AMT_13 = field.ABRM_TP_AMT_13;
                                getRowOrFirst.ABRM_TP_AMT_14 = field.ABRM_TP_AMT_14;
                            }
                            getRowOrFirst.ABRM_TOT_AMT = field.ABRM_TOT_AMT;
                            getRowOrFirst.ABRM_TP_TOT_AMT = field.ABRM_TP_TOT_AMT;
                            getRowOrFirst.REM = field.REM;
                        }

                        // Only the update user and time change here; the creation fields set on
                        // insert are kept.
                        getRowOrFirst.UDT_USR_ID = 1;
                        getRowOrFirst.UDT_DT = DateTime.Now;

                        // The row is already tracked from the query, so setting Modified marks
                        // every property for update, not only the changed ones.
                        hsg_db.Entry(getRowOrFirst).State = System.Data.Entity.EntityState.Modified;
                        hsg_db.SaveChanges();
                    }
                }

                // An empty JSON string signals success; any exception is rethrown unchanged to the
                // caller.
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        
    }
}
