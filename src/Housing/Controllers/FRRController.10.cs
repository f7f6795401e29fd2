/*
 * Four JSON endpoints each decide whether an entry dated MVMT_DT may be added or reverted for one
 * site and housing unit, by looking for rows dated after it across three entity contexts. Each
 * starts at true, and any match sets it to false, so the client gets one bool and never learns
 * which check failed. The ADD checks look for later border movements and later positive-quantity
 * transactions of the given GND. The REVERT checks limit movements to BRDR_ID and add a third
 * lookup, keyed by BRDR_ID, in a history or activity table. The two ADD methods have the same
 * body, and the two REVERT methods differ only in that third table.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        /// <summary>
        /// Every action in this partial class shares these contexts, and each query runs on its own
        /// context, so no single transaction covers the checks.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();

        /// <summary>
        /// A null MVMT_DT makes every lifted date comparison false, so no row can match and the
        /// method returns true.
        /// </summary>
        public ActionResult HSGFRRDT01_ADD_CHECK_FRRW(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            {
                try
                {
                    bool success = true;

                    // Only whether a row exists matters. This lookup ignores GND, so a later
                    // movement of any kind blocks the add.
                    var ckMvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();

                    if (ckMvmt != null)
                    {
                        success = false; //Stock Transfer Found - Unlock Site Data before Lost.
                    }

                    // Strict > lets a transaction on MVMT_DT itself pass, and NET_QTY > 0 skips
                    // zero or negative rows. For example, with MVMT_DT on the 10th, a row on the
                    // 10th passes, while a row on the 11th with NET_QTY 5 blocks.
                    var ckHSGFrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                    if (ckHSGFrrw != null)
                    {
                        success = false; //Late Transaction found.
                    }

                    // AllowGet lets a GET request receive the JSON, and the catch rethrows the
                    // exception unchanged.
                    return Json(success, JsonRequestBehavior.AllowGet);
                }
                catch (Exception e)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same flow as the add check, but every lookup is scoped to one BRDR_ID, and there are
        /// three ways to block.
        /// </summary>
        public ActionResult HSGFRRDT01_REVERT_CHECK_FRRW(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID)
        {
            {
                try
                {
                    bool success = true;

                    var ckMvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                    // Only an empty-string BRDR_ID discards a match, because the query would then
                    // match rows whose BRDR_ID is also empty. A null BRDR_ID still passes the
                    // guard.
                    if (ckMvmt != null && BRDR_ID != "")
                    {
                        success = false; //Stock Transfer Found - Unlock Site Data before Revert.
                    }

                    // Unlike the add check, there is no NET_QTY filter, so any later row of this
                    // GND blocks, even one with zero or negative quantity.
                    var ckHSGFrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.GND == GND && s.TXN_DT > MVMT_DT).FirstOrDefault();
                    if (ckHSGFrrw != null)
                    {
                        success = false; //Late Transaction found.
                    }

                    // The >= means a history row dated exactly MVMT_DT also blocks the revert.
                    var ckHsg = hsg_db.BRDR_FRRW_HIST.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                     && s.BRDR_FML_ID == BRDR_ID
                     && s.LOST_DT >= MVMT_DT).FirstOrDefault();

                    if (ckHsg != null)
                    {
                        success = false; //Late Hsg Frrw Transaction found.
                    }

                    return Json(success, JsonRequestBehavior.AllowGet);
                }
                catch (Exception e)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same filters and result as HSGFRRDT01_ADD_CHECK_FRRW, in the same order.
        /// </summary>
        public ActionResult HSGFRRDT01_ADD_CHECK_FRRWL(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            {
                try
                {
                    bool success = true;

                    var ckMvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();

                    if (ckMvmt != null)
                    {
                        success = false; //Stock Transfer Found - Unlock Site Data before Lost.
                    }

                    var ckHSGFrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                    if (ckHSGFrrw != null)
                    {
                        success = false; //Late Transaction found.
                    }

                    return Json(success, JsonRequestBehavior.AllowGet);
                }
                catch (Exception e)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Matches HSGFRRDT01_REVERT_CHECK_FRRW except that the third lookup reads AVY_BRDR_FRRW by
        /// FRRW_DT instead of the history table by LOST_DT.
        /// </summary>
        public ActionResult HSGFRRDT01_REVERT_CHECK_FRRWL(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID)
        {
            {
                try
                {
                    bool success = true;

                    var ckMvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                    if (ckMvmt != null && BRDR_ID != "")
                    {
                        success = false; //Stock Transfer Found - Unlock Site Data before Revert.
                    }

                    var ckHSGFrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                    && s.GND == GND && s.TXN_DT > MVMT_DT).FirstOrDefault();
                    if (ckHSGFrrw != null)
                    {
                        success = false; //Late Transaction found.
                    }

                    // Uses >= so an activity row on MVMT_DT itself or later blocks, as the history
                    // check of HSGFRRDT01_REVERT_CHECK_FRRW does.
                    var ckAvyFrrw = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID
                     && s.BRDR_FML_ID == BRDR_ID
                     && s.FRRW_DT >= MVMT_DT).FirstOrDefault();

                    if (ckAvyFrrw != null)
                    {
                        success = false; //Late Hsg Frrw Transaction found.
                    }

                    // The result is true only when none of the three lookups found a row, or when
                    // BRDR_ID is empty and only the movement lookup matched.
                    return Json(success, JsonRequestBehavior.AllowGet);
                }
                catch (Exception e)
                {
                    throw;
                }
            }
        }
    }
}
