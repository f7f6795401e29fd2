using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Web.Mvc;

using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using WelnoMex.App_Start;

using Microsoft.Reporting.WebForms;
using System.Web.Hosting;
using System.IO;

namespace WelnoMex.Areas.Transfer.Controllers
{
    [SessionTimeout]
    public class MVTController : Controller
    {
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        private FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        private FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();


        /// <summary>
        /// TFRMVTDT01
        /// </summary>
        public ActionResult TFRMVTDT01(
             string[] searchSiteid,
             string searchMVtno,
             DateTime? searchDateForm,
             DateTime? searchDateTo
        )
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchMVtno = searchMVtno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "R").ToList();

            return View();
        }
        [HttpPost]
        public ActionResult TFRMVTDT01_SELECT(
            string[] searchSiteid,
            string searchMVtno,
            DateTime? searchDateForm,
            DateTime? searchDateTo
        )
        {
            try
            {
                var query = @"SELECT * FROM V_TFRMVTDT01 WHERE 1=1";
                var parameters = new List<object>();

                if (searchSiteid != null)
                {
                    var siteIds = string.Join(",", searchSiteid).Split(',');
                    var siteNames = new List<string>();
                    for (int i = 0; i < siteIds.Length; i++)
                    {
                        siteNames.Add("@site" + i);
                        parameters.Add(new SqlParameter("@site" + i, siteIds[i]));
                    }
                    query += " AND SITE_ID IN(" + string.Join(",", siteNames) + ")";
                }
                if (!String.IsNullOrEmpty(searchMVtno))
                {
                    query += " AND DOC_CODE like '%' + @docCode + '%'";
                    parameters.Add(new SqlParameter("@docCode", searchMVtno));
                }
                if (!String.IsNullOrEmpty(searchDateForm.ToString()))
                {
                    query += " And MVMT_DT >= @dateFrom ";
                    parameters.Add(new SqlParameter("@dateFrom", String.Format("{0:yyyy-MM-dd}", searchDateForm)));
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    query += " And MVMT_DT <= @dateTo ";
                    parameters.Add(new SqlParameter("@dateTo", String.Format("{0:yyyy-MM-dd}", searchDateTo)));
                }

                var table = tfr_db.V_TFRMVTDT01.SqlQuery(query, parameters.ToArray());
                return Json(new { data = table });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TFRMVTDT02
        /// </summary>
        public ActionResult TFRMVTDT02(
             string[] searchSiteid,
             string searchMVtno,
             DateTime? searchDateForm,
             DateTime? searchDateTo
        )
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchMVtno = searchMVtno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;

            var docs = "";
            var lastdoc = tfr_db.BRDR_MVMT.Where(data => data.MVMT_TP == 1 && SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(data.SITE_ID)).OrderByDescending(s => s.BRDR_MVMT_SK).FirstOrDefault();
            if (lastdoc != null)
            {
                var sites = mas_db.MAS_SITE.Where(s => s.SITE_ID == lastdoc.SITE_ID).FirstOrDefault();
                int? position = 6 + sites.SITE_ID_DIGITS;
                int? position2 = 5 + sites.SITE_ID_DIGITS;
                int lastnumber = Convert.ToInt32(lastdoc.DOC_CODE.Substring(Convert.ToInt32(position), 4)) + 1;
                docs = lastdoc.DOC_CODE.Substring(0, Convert.ToInt32(position2)) + "-" + lastnumber.ToString("D4");
            }
            else
            {
                int rundocno = 1;
                docs = "TRS" + SessionTimeoutAttribute.SITE_ID_ACCESS[0] + DateTime.Now.ToString("yy") + "-" + rundocno.ToString("D4");
            }

            ViewBag.DOC_CODE = docs;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_HSG_TO = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_HSG_CHILD_TO = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "F" || s.HSG_TP_CODE == "C").ToList();

            var HSG_TP_NM = mas_db.MAS_HSG.Select(data => new { data.HSG_TP_CODE, data.HSG_TP_NM })
                                          .Distinct().ToList();
            ViewBag.HSG_TP_CODE = new SelectList(HSG_TP_NM, "HSG_TP_CODE", "HSG_TP_NM");

            return View();
        }
        [HttpPost]
        public ActionResult TFRMVTDT02_HSG(string HSG_TP_CODE)
        {
            try
            {
                var query = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == HSG_TP_CODE).ToList();

                return Json(new { data = query }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult TFRMVTDT02_SELECT_BRDR_MVMT(string SITE_ID, string HSG_ID)
        {
            try
            {


                var AVAILABLE_BRDR = tfr_db.V_TFRMVTDT02_BRDR_LIST
                                    .Where(
                                        data => data.SITE_ID == SITE_ID &&
                                        data.ACTV_ST == 0
                                    ).Select(data =>
                                new
                                {
                                    data.HSG_ID,
                                    data.BRDR_ID
                                }).ToList();

                return Json(new { data = AVAILABLE_BRDR }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {

                throw;
            }

        }
        [HttpPost]
        public ActionResult TFRMVTDT02_MVMT_INSERT(List<BRDR_MVMT> BRDR_MVMT, string FORM_HSG_TP, string TO_HSG_TP)
        {
            try
            {
                // Only the sites that the user may work on.
                if (BRDR_MVMT.Any(s => !SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)))
                    return new HttpStatusCodeResult(403);
                var brdrList = new List<string>();
                var docCode = "";
                foreach (var field in BRDR_MVMT)
                {
                    docCode = field.DOC_CODE;
                    var TO_DEST = tfr_db.BRDR_MVMT
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.BRDR_ID == field.BRDR_ID && s.ACTV_ST == 0)
                        .FirstOrDefault();
                    if (TO_DEST == null)
                    {
                        brdrList.Add(field.BRDR_ID);

                        WelnoMex.Areas.Transfer.Models.BRDR_MVMT DATA = new WelnoMex.Areas.Transfer.Models.BRDR_MVMT();
                        var MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();

                        DATA.MVMT_TP = 1;
                        DATA.DOC_CODE = field.DOC_CODE;
                        DATA.BRDR_ID = field.BRDR_ID;
                        DATA.BRDR_TP = MAS_BRDR_ALL.BRDR_TP;
                        DATA.SITE_ID = field.SITE_ID;
                        DATA.HSG_ID = field.DEST_HSG_ID;
                        DATA.MVMT_DT = field.MVMT_DT;
                        DATA.NEW_ARRV_DT = field.NEW_ARRV_DT;

                        DATA.ACTV_ST = 0;
                        DATA.DEST_HSG_ID_CHILD = field.DEST_HSG_ID_CHILD;
                        DATA.CHILD_TOT = field.CHILD_TOT;

                        DATA.CRT_USR_ID = 1;
                        DATA.CRT_DT = DateTime.Now;

                        tfr_db.Entry(DATA).State = EntityState.Added;
                        tfr_db.SaveChanges();
                    }

                    var TO_FORM = tfr_db.BRDR_MVMT
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.BRDR_ID == field.BRDR_ID && s.ACTV_ST == 0)
                        .FirstOrDefault();

                    if (TO_FORM != null)
                    {
                        TO_FORM.BRDR_ID = field.BRDR_ID;
                        TO_FORM.SITE_ID = field.SITE_ID;
                        TO_FORM.HSG_ID = field.HSG_ID;

                        TO_FORM.ACTV_ST = 2;
                        TO_FORM.DEST_HSG_ID = field.DEST_HSG_ID;
                        TO_FORM.DEST_HSG_DT = field.MVMT_DT;

                        TO_FORM.UDT_USR_ID = 1;
                        TO_FORM.UDT_DT = DateTime.Now;

                        tfr_db.Entry(TO_FORM).State = EntityState.Modified;
                        tfr_db.SaveChanges();
                    }

                }

                foreach (var field in BRDR_MVMT)
                {
                    // Only the breeders that this save moved: one moved already was counted when it was saved first.
                    if (!brdrList.Contains(field.BRDR_ID)) continue;
                    MVMT_STOCK(field, FORM_HSG_TP, TO_HSG_TP);
                }

                return Json(docCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The daily sheets of both houses for one breeder moved: the source house of type FORM_HSG_TP and the
        /// destination of type TO_HSG_TP, on the movement day. A day row made here starts from the house's balance (the
        /// NET_QTY of its latest earlier row for that gender, as the daily sheets carry it), plus or less the move.
        /// </summary>
        private void MVMT_STOCK(BRDR_MVMT field, string FORM_HSG_TP, string TO_HSG_TP)
        {
            {
                var MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();
                // The gender before the move: the farrowing branch below writes "P" on this same tracked breeder.
                var GND = MAS_BRDR_ALL.GND;
                var GND_A = GND == "B" ? "X" : GND;
                var GND_B = GND == "X" ? "P" : GND;
                if (TO_HSG_TP == "R")
                {
                    var DATA_R = hsg_db.TXN_HSG_RPLCMT
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == MAS_BRDR_ALL.GND && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();
                    if (DATA_R == null)
                    {
                        TXN_HSG_RPLCMT R_DATA = new TXN_HSG_RPLCMT();

                        R_DATA.USR_ID = 1;
                        R_DATA.SITE_ID = field.SITE_ID;
                        R_DATA.HSG_ID = field.DEST_HSG_ID;
                        R_DATA.TXN_DT = field.MVMT_DT;
                        R_DATA.RCRD_DT = DateTime.Now;
                        R_DATA.GND = MAS_BRDR_ALL.GND;
                        R_DATA.NEW_ARRV_DT = field.NEW_ARRV_DT;
                        R_DATA.NEW_ARRV_QTY = 1;
                        R_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_RPLCMT
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == MAS_BRDR_ALL.GND && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) + 1;
                        hsg_db.Entry(R_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        DATA_R.NEW_ARRV_QTY = DATA_R.NEW_ARRV_QTY + 1;
                        DATA_R.NET_QTY = DATA_R.NET_QTY + 1;
                        DATA_R.UDT_USR_ID = 1;
                        DATA_R.UDT_DT = DateTime.Now;
                        hsg_db.Entry(DATA_R).State = EntityState.Modified;
                        hsg_db.SaveChanges();
                    }

                }

                if (TO_HSG_TP == "A")
                {
                    var DATA_A = hsg_db.TXN_HSG_MATE
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == GND_A && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();
                    if (DATA_A == null)
                    {
                        TXN_HSG_MATE A_DATA = new TXN_HSG_MATE();

                        A_DATA.USR_ID = 1;
                        A_DATA.SITE_ID = field.SITE_ID;
                        A_DATA.HSG_ID = field.DEST_HSG_ID;
                        A_DATA.TXN_DT = field.MVMT_DT;
                        A_DATA.RCRD_DT = DateTime.Now;
                        A_DATA.GND = MAS_BRDR_ALL.GND == "B" ? "X" : MAS_BRDR_ALL.GND;
                        A_DATA.FM_RPLCMT_QTY = 1;
                        A_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_MATE
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == GND_A && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) + 1;
                        hsg_db.Entry(A_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        DATA_A.FM_RPLCMT_QTY = DATA_A.FM_RPLCMT_QTY + 1;
                        DATA_A.NET_QTY = DATA_A.NET_QTY + 1;
                        DATA_A.UDT_USR_ID = 1;
                        DATA_A.UDT_DT = DateTime.Now;
                        hsg_db.Entry(DATA_A).State = EntityState.Modified;
                        hsg_db.SaveChanges();
                    }

                }
                if (TO_HSG_TP == "B")
                {
                    var DATA_B = hsg_db.TXN_HSG_FRRW
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == GND_B && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();
                    if (DATA_B == null)
                    {
                        TXN_HSG_FRRW B_DATA = new TXN_HSG_FRRW();
                        B_DATA.USR_ID = 1;
                        B_DATA.SITE_ID = field.SITE_ID;
                        B_DATA.HSG_ID = field.DEST_HSG_ID;
                        B_DATA.TXN_DT = field.MVMT_DT;
                        B_DATA.RCRD_DT = DateTime.Now;
                        B_DATA.GND = MAS_BRDR_ALL.GND == "X" ? "P" : MAS_BRDR_ALL.GND;
                        B_DATA.FROM_HSG_MATE_QTY = 1;
                        B_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_FRRW
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.GND == GND_B && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) + 1;
                        hsg_db.Entry(B_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        DATA_B.FROM_HSG_MATE_QTY = DATA_B.FROM_HSG_MATE_QTY + 1;
                        DATA_B.NET_QTY = DATA_B.NET_QTY + 1;
                        DATA_B.UDT_USR_ID = 1;
                        DATA_B.UDT_DT = DateTime.Now;
                        hsg_db.Entry(DATA_B).State = EntityState.Modified;
                        hsg_db.SaveChanges();

                    }
                    var MAS_BRDR = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();
                    if (MAS_BRDR != null)
                    {
                        MAS_BRDR.GND = "P";
                        mas_db.Entry(MAS_BRDR).State = EntityState.Modified;
                        mas_db.SaveChanges();
                    }
                }

                if (FORM_HSG_TP == "R")
                {
                    var DATA_R = hsg_db.TXN_HSG_RPLCMT
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();

                    if (DATA_R != null)
                    {
                        DATA_R.TFR_QTY = Convert.ToInt32(DATA_R.TFR_QTY) + 1;
                        DATA_R.NET_QTY = Convert.ToInt32(DATA_R.NET_QTY) - 1;

                        DATA_R.UDT_USR_ID = 1;
                        DATA_R.UDT_DT = DateTime.Now;

                        hsg_db.Entry(DATA_R).State = EntityState.Modified;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        TXN_HSG_RPLCMT R_DATA = new TXN_HSG_RPLCMT();
                        R_DATA.USR_ID = 1;
                        R_DATA.SITE_ID = field.SITE_ID;
                        R_DATA.HSG_ID = field.HSG_ID;
                        R_DATA.TXN_DT = field.MVMT_DT;
                        R_DATA.RCRD_DT = DateTime.Now;
                        R_DATA.GND = GND;
                        R_DATA.NEW_ARRV_DT = field.NEW_ARRV_DT;
                        R_DATA.TFR_QTY = 1;
                        R_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_RPLCMT
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) - 1;
                        hsg_db.Entry(R_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                }
                if (FORM_HSG_TP == "A")
                {
                    var DATA_A = hsg_db.TXN_HSG_MATE
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();

                    if (DATA_A != null)
                    {
                        DATA_A.TFR_QTY = Convert.ToInt32(DATA_A.TFR_QTY) + 1;
                        DATA_A.NET_QTY = Convert.ToInt32(DATA_A.NET_QTY) - 1;
                        DATA_A.UDT_USR_ID = 1;
                        DATA_A.UDT_DT = DateTime.Now;
                        hsg_db.Entry(DATA_A).State = EntityState.Modified;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        TXN_HSG_MATE A_DATA = new TXN_HSG_MATE();
                        A_DATA.USR_ID = 1;
                        A_DATA.SITE_ID = field.SITE_ID;
                        A_DATA.HSG_ID = field.HSG_ID;
                        A_DATA.TXN_DT = field.MVMT_DT;
                        A_DATA.RCRD_DT = DateTime.Now;
                        A_DATA.GND = GND;
                        A_DATA.TFR_QTY = 1;
                        A_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_MATE
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) - 1;
                        hsg_db.Entry(A_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                }
                if (FORM_HSG_TP == "B")
                {
                    var DATA_B = hsg_db.TXN_HSG_FRRW
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.TXN_DT == field.MVMT_DT)
                        .FirstOrDefault();
                    if (DATA_B != null)
                    {
                        DATA_B.TFR_QTY = Convert.ToInt32(DATA_B.TFR_QTY) + 1;
                        DATA_B.NET_QTY = Convert.ToInt32(DATA_B.NET_QTY) - 1;
                        DATA_B.UDT_USR_ID = 1;
                        DATA_B.UDT_DT = DateTime.Now;
                        hsg_db.Entry(DATA_B).State = EntityState.Modified;
                        hsg_db.SaveChanges();
                    }
                    else
                    {
                        TXN_HSG_FRRW B_DATA = new TXN_HSG_FRRW();
                        B_DATA.USR_ID = 1;
                        B_DATA.SITE_ID = field.SITE_ID;
                        B_DATA.HSG_ID = field.HSG_ID;
                        B_DATA.TXN_DT = field.MVMT_DT;
                        B_DATA.RCRD_DT = DateTime.Now;
                        B_DATA.GND = GND;
                        B_DATA.TFR_QTY = 1;
                        B_DATA.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_FRRW
                            .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == GND && s.TXN_DT < field.MVMT_DT)
                            .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) - 1;
                        hsg_db.Entry(B_DATA).State = EntityState.Added;
                        hsg_db.SaveChanges();
                    }
                }
            }

            if (TO_HSG_TP == "AI")
            {
                var DATA_AI_BRDR_M = hsg_db.TXN_HSG_BRDR_M
                    .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.TXN_DT == field.MVMT_DT)
                    .FirstOrDefault();
                if (DATA_AI_BRDR_M == null)
                {
                    TXN_HSG_BRDR_M DATA_TXN = new TXN_HSG_BRDR_M();

                    DATA_TXN.USR_ID = 1;
                    DATA_TXN.TXN_DT = field.MVMT_DT;
                    DATA_TXN.RCRD_DT = field.MVMT_DT;
                    DATA_TXN.BRDR_TP = "";
                    DATA_TXN.SITE_ID = field.SITE_ID;
                    DATA_TXN.HSG_ID = field.DEST_HSG_ID;
                    DATA_TXN.NEW_ARRV_QTY = 1;
                    DATA_TXN.NEW_ARRV_DT = field.MVMT_DT;
                    DATA_TXN.NET_QTY = Convert.ToInt32(hsg_db.TXN_HSG_BRDR_M
                        .Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.TXN_DT < field.MVMT_DT)
                        .OrderByDescending(s => s.TXN_DT).Select(s => s.NET_QTY).FirstOrDefault()) + 1;

                    hsg_db.Entry(DATA_TXN).State = EntityState.Added;
                    hsg_db.SaveChanges();
                }
                else
                {
                    DATA_AI_BRDR_M.NEW_ARRV_QTY = Convert.ToInt32(DATA_AI_BRDR_M.NEW_ARRV_QTY) + 1;
                    DATA_AI_BRDR_M.NET_QTY = Convert.ToInt32(DATA_AI_BRDR_M.NET_QTY) + 1;

                    hsg_db.Entry(DATA_AI_BRDR_M).State = EntityState.Modified;
                    hsg_db.SaveChanges();
                }


            }
        }



        public ActionResult TFRMVTDT03(
        string[] searchSiteid,
        string searchMVtno,
        DateTime? searchDateForm,
        DateTime? searchDateTo,
        string DOC_CODE
        )
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchMVtno = searchMVtno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;

            V_TFRMVTDT01 model = tfr_db.V_TFRMVTDT01.Where(x => x.DOC_CODE == DOC_CODE).FirstOrDefault();

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_HSG_FROM = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_HSG_TO = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_HSG_CHILD_TO = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "F" || s.HSG_TP_CODE == "C").ToList();

            var brdr_root = tfr_db.BRDR_MVMT.Where(s => s.DOC_CODE == DOC_CODE).FirstOrDefault();
            var FROM_HSG_ID = tfr_db.BRDR_MVMT
                .Where(s => s.DEST_HSG_ID == brdr_root.HSG_ID && s.DEST_HSG_DT == brdr_root.MVMT_DT && s.ACTV_ST == 2)
                .Select(x => x.HSG_ID)
                .FirstOrDefault();
            ViewBag.FROM_HSG_TP = mas_db.MAS_HSG
                .Where(s => s.HSG_ID == FROM_HSG_ID)
                .Select(x => x.HSG_TP_CODE)
                .FirstOrDefault();
            var TO_HSG_ID = tfr_db.BRDR_MVMT
                .Where(s => s.HSG_ID == brdr_root.HSG_ID && s.MVMT_DT == brdr_root.MVMT_DT)
                .Select(x => x.HSG_ID)
                .FirstOrDefault();
            ViewBag.TO_HSG_TP = mas_db.MAS_HSG
                .Where(s => s.HSG_ID == TO_HSG_ID)
                .Select(x => x.HSG_TP_CODE)
                .FirstOrDefault();

            var HSG_TP_NM = mas_db.MAS_HSG.Select(data => new { data.HSG_TP_CODE, data.HSG_TP_NM })
                                          .Distinct().ToList();
            ViewBag.HSG_TP_CODE = new SelectList(HSG_TP_NM, "HSG_TP_CODE", "HSG_TP_NM");

            return View(model);
        }
        public ActionResult TFRMVTDT03_SELECT_BRDR_MVMT(
            string[] searchSiteid,
        string searchMVtno,
        DateTime? searchDateForm,
        DateTime? searchDateTo,
        string DOC_CODE
        )
        {
            try
            {
                var model = new
                {
                    DOC_CODE
                };

                var FROMBRDR = tfr_db.BRDR_MVMT
                  .Where(data => data.DOC_CODE == model.DOC_CODE)
                  .Where(data => data.MVMT_TP == 1)
                  .Select(data => new { BRDR_ID = data.BRDR_ID }).ToList();

                var BRDR = tfr_db.BRDR_MVMT
                .Where(s => s.DOC_CODE == model.DOC_CODE).FirstOrDefault();

                var FROM_TO = tfr_db.BRDR_MVMT
                    .Join(tfr_db.BRDR_MVMT,
                        data => new { HID = data.HSG_ID, BRD = data.BRDR_ID },
                        data2 => new { HID = data2.DEST_HSG_ID, BRD = data2.BRDR_ID },
                        (data, data2) => new { data = data, data2 = data2 })
                    .Where(data => data.data.DOC_CODE == model.DOC_CODE && data.data2.ACTV_ST == 2)
                    .Select(data => new
                    {
                        UK_KEY = model.DOC_CODE,
                        data.data2.SITE_ID,
                        data.data2.HSG_ID,
                        data.data.BRDR_ID,
                        NET_COST_AMT = 0,
                        BRD_DPRC_SUM = 0,
                        DEST_HSG_ID = data.data.HSG_ID,
                        DEST_HSG_DT = data.data2.DEST_HSG_DT,//transfer dt
                        DEST_HSG_ID_CHILD = data.data.DEST_HSG_ID_CHILD,
                        CHILD_TOT = data.data.CHILD_TOT
                    }).ToList();

                return Json(new { BRDR_MVMT = FROMBRDR, MVMT_MOLD = FROM_TO }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }

        }
        [HttpPost]
        public ActionResult TFRMVTDT03_MVMT_INSERT(List<BRDR_MVMT> BRDR_MVMT)
        {
            try
            {
                // Only the sites that the user may work on.
                if (BRDR_MVMT.Any(s => !SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)))
                    return new HttpStatusCodeResult(403);
                var brdrList = new List<string>();
                var DOC_CODE = "";
                foreach (var field in BRDR_MVMT)
                {
                    DOC_CODE = field.DOC_CODE;
                    var MOVEMENT_DATA = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.BRDR_ID == field.BRDR_ID && s.ACTV_ST == 0).FirstOrDefault();
                    if (MOVEMENT_DATA == null)
                    {
                        brdrList.Add(field.BRDR_ID);

                        WelnoMex.Areas.Transfer.Models.BRDR_MVMT TFR_DATA = new WelnoMex.Areas.Transfer.Models.BRDR_MVMT();
                        var MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();
                        TFR_DATA.MVMT_TP = 1;
                        TFR_DATA.DOC_CODE = field.DOC_CODE;
                        TFR_DATA.BRDR_ID = field.BRDR_ID;
                        TFR_DATA.BRDR_TP = MAS_BRDR_ALL.BRDR_TP;
                        TFR_DATA.SITE_ID = field.SITE_ID;
                        TFR_DATA.HSG_ID = field.DEST_HSG_ID;
                        TFR_DATA.MVMT_DT = field.MVMT_DT;
                        TFR_DATA.NEW_ARRV_DT = field.NEW_ARRV_DT;

                        TFR_DATA.ACTV_ST = 0;
                        TFR_DATA.CRT_USR_ID = 1;
                        TFR_DATA.CRT_DT = DateTime.Now;

                        tfr_db.Entry(TFR_DATA).State = EntityState.Added;
                        tfr_db.SaveChanges();
                    }

                    var MOVEMENT_DATA2 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.BRDR_ID == field.BRDR_ID && s.ACTV_ST == 0).FirstOrDefault();
                    if (MOVEMENT_DATA2 != null)
                    {
                        MOVEMENT_DATA2.BRDR_ID = field.BRDR_ID;
                        MOVEMENT_DATA2.SITE_ID = field.SITE_ID;
                        MOVEMENT_DATA2.HSG_ID = field.HSG_ID;

                        MOVEMENT_DATA2.ACTV_ST = 2;
                        MOVEMENT_DATA2.DEST_HSG_ID = field.DEST_HSG_ID;
                        MOVEMENT_DATA2.DEST_HSG_DT = field.MVMT_DT;

                        MOVEMENT_DATA2.UDT_USR_ID = 1;
                        MOVEMENT_DATA2.UDT_DT = DateTime.Now;

                        tfr_db.Entry(MOVEMENT_DATA2).State = EntityState.Modified;
                        tfr_db.SaveChanges();
                    }

                }

                foreach (var field in BRDR_MVMT)
                {
                    // A breeder already on the document was counted when it was saved first.
                    if (!brdrList.Contains(field.BRDR_ID)) continue;
                    MVMT_STOCK(field, mas_db.MAS_HSG.Where(s => s.HSG_ID == field.HSG_ID).Select(x => x.HSG_TP_CODE).FirstOrDefault(),
                        mas_db.MAS_HSG.Where(s => s.HSG_ID == field.DEST_HSG_ID).Select(x => x.HSG_TP_CODE).FirstOrDefault());
                }

                return Json(DOC_CODE);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult TFRMVTRT01()
        {
            Microsoft.Reporting.WebForms.LocalReport report = new Microsoft.Reporting.WebForms.LocalReport();

            string reportPath = HostingEnvironment.MapPath("~/Areas/Transfer/Reports/TFRMVTRT01.rdlc");

            if (System.IO.File.Exists(reportPath))
            {
                report.ReportPath = reportPath;
            }

            var hsgList = tfr_db.BRDR_MVMT.ToList();
            ReportDataSource dataSource = new ReportDataSource("QTTHeaderDataSet", hsgList);
            report.DataSources.Add(dataSource);

            string reportType = "Excel";
            string mimeType;
            string encoding;
            string fileNameExtension;

            string deviceInfo = "<DeviceInfo> <OutputFormat>" + reportType + "</OutputFormat></DeviceInfo>";

            Warning[] warnings;
            string[] streams;
            byte[] renderedBytes = report.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

            if (reportType == "Excel")
            {
                string reportName = "Movement.xls";
                return File(renderedBytes, mimeType, reportName);
            }
            else
            {
                return File(renderedBytes, mimeType);
            }
        }
    }
}
