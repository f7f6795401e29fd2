/*
 * Three controller actions each answer a request with a JSON true or false saying whether a
 * housing material movement on MVMT_DT may be added or reverted. They read boarder movements from
 * the transfer context, and material transactions and boarder admissions from the housing context,
 * filtering by site and housing. Each action starts from true, and any later matching record makes
 * it false. All queries run every time with no early exit, and exceptions are rethrown unchanged.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.Reporting.WebForms;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using WelnoMex.Models;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {

        /// <summary>
        /// Each controller instance creates its own three contexts, but these actions read only the
        /// housing and transfer ones.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();

        //Core Queries/INSMN
        public ActionResult HSGMATDT01_REVERT_CHECK_INSMN(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID)
        {
            try
            {
                // Only the checks below can change this, and only to false, so the answer is true
                // only when none of them finds a record.
                bool rt_value = true;

                //Last eviction transfer
                var _ev = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                // With an empty BRDR_ID the query still runs, but a match never blocks the revert.
                if(_ev != null && BRDR_ID != "" )
                {
                    rt_value = false;
                }

                // Any transaction of this gender after MVMT_DT blocks the revert; for example, one
                // dated a day later gives false.
                var _db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.GND == GND && s.TXN_DT > MVMT_DT ).FirstOrDefault();
                if (_db != null)
                {
                    rt_value = false;
                }

                // An admission for this boarder on exactly MVMT_DT blocks the revert unless its
                // BRDR_ST is 6.
                var _insmn = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_FML_ID == BRDR_ID && s.INSMN_DT == MVMT_DT && s.BRDR_ST != 6 ).FirstOrDefault();
                if (_insmn != null)
                {
                    rt_value = false;
                }

                // AllowGet lets a GET request receive the bare boolean.
                return Json(rt_value, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the revert checks, this takes no boarder, so a later movement of any boarder in
        /// the housing blocks adding.
        /// </summary>
        public ActionResult HSGMATDT01_ADD_CHECK_INSMNST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            try
            {
                bool rt_value = true;

                //Last eviction transfer
                var _ev = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID  && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                if (_ev != null)
                {
                    rt_value = false;
                }

                //NOT LAST MATERIAL DISTRIBUTION
                var _db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                // Only later transactions with a positive NET_QTY block adding, so rows with zero
                // or negative quantity are ignored.
                if (_db != null)
                {
                    rt_value = false;
                }

                return Json(rt_value, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same three checks as HSGMATDT01_REVERT_CHECK_INSMN, so equal arguments give an
        /// equal answer.
        /// </summary>
        public ActionResult HSGMATDT01_REVERT_CHECK_INSMNST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID)
        {
            try
            {
                bool rt_value = true;

                //Last eviction transfer
                var _ev = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                if (_ev != null && BRDR_ID != "")
                {
                    rt_value = false;
                }

                var _db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.GND == GND && s.TXN_DT > MVMT_DT).FirstOrDefault();
                if (_db != null)
                {
                    rt_value = false;
                }

                var _insmn = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_FML_ID == BRDR_ID && s.INSMN_DT == MVMT_DT && s.BRDR_ST != 6).FirstOrDefault();
                if (_insmn != null)
                {
                    rt_value = false;
                }

                return Json(rt_value, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
