/*
 * Three JSON endpoints for housing inspections and movements, reading through the controller's
 * hsg_db and mas_db contexts. The first gathers the boarders relevant to one inspection date:
 * active boarders who moved in by that date, plus the boarders named in inspection records whose
 * status changed on that date. It returns that merged list together with those inspection records.
 * The second looks up a single boarder and flags GGP boarders, and the third answers whether a
 * movement may be added on a given date.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {
        // for HSG
        public ActionResult HSGMATDT01_SELECT_BRDR_INSMNST(string UK_KEY, string SITE_ID, string HSG_ID, DateTime INSMN_DT, string GND)
        {
            // Bundles the request parameters so the query lambdas below read them from one object;
            // UK_KEY is passed through unchanged into each returned inspection row.
            var list = new {
                SITE_ID = SITE_ID,
                HSG_ID = HSG_ID,
                INSMN_DT = INSMN_DT,
                GND = GND,
                UK_KEY =UK_KEY                
            };
            
            try
            {
                var prevdt = list.INSMN_DT.AddDays(-1);
                // Picks boarders of this site and housing who moved in on or before the inspection
                // date and have ACTV_ST 0. The GND argument is not applied here, so boarders of
                // both genders are included. GGP_F is 1 only when BRDR_TP is "GGP".
                var brdr_list = hsg_db.V_HSGMATDT01_BRDR_LIST.Where(data => data.SITE_ID == list.SITE_ID)
                                                                 .Where(data => list.HSG_ID == data.HSG_ID)
                                                                 .Where(data => data.MVMT_DT <= list.INSMN_DT)
                                                                 .Where(data => data.ACTV_ST == 0)
                                                                 .Select(data => new
                                                                 {
                                                                     BRDR_ID = data.BRDR_ID,
                                                                     GND = data.GND,
                                                                     GGP_F = data.BRDR_TP == "GGP" ? 1 : 0
                                                                 })
                                                                 .ToList();

                // Matches inspection rows whose BRDR_ST_CHG_DATE equals INSMN_DT exactly, time
                // included, that have the requested gender and a BRDR_ST of 7, 8 or 9.
                var brdr_instmn = hsg_db.V_HSGMATDT01_BRDR_INSMN.Where(data => data.SITE_ID == list.SITE_ID)
                                                                .Where(data => list.HSG_ID == data.HSG_ID)
                                                                .Where(data => list.INSMN_DT == data.BRDR_ST_CHG_DATE)
                                                                .Where(data => list.GND == data.GND && (data.BRDR_ST == 7 || data.BRDR_ST == 8 || data.BRDR_ST == 9))
                                                                .Select(data => new
                                                                {
                                                                    UK_KEY = list.UK_KEY,
                                                                    AVY_BRDR_INSMN_SK = data.AVY_BRDR_INSMN_SK,
                                                                    AVY_BRDR_INSMN_ID = data.AVY_BRDR_INSMN_ID,
                                                                    USR_ID = data.USR_ID,
                                                                    SITE_ID = data.SITE_ID,
                                                                    HSG_ID = data.HSG_ID,
                                                                    INSMN_DT = data.INSMN_DT,
                                                                    RCRD_DT = data.RCRD_DT,
                                                                    GND = data.GND,
                                                                    BRDR_FML_ID = data.BRDR_FML_ID,
                                                                    GGP_F = data.GGP_F,
                                                                    BRDR_ML_ID = data.BRDR_ML_ID,
                                                                    INSMN_ST = data.INSMN_ST,
                                                                    CAUS = data.CAUS,
                                                                    BRDR_ST = data.BRDR_ST,
                                                                    BRDR_ST_CHG_DATE = data.BRDR_ST_CHG_DATE
                                                                })
                                                                .ToList();

                // Converts GGP_F to short so that all three lists share one anonymous type, with
                // the same property names, types and order; Union below needs that to compile.
                var temp_brdr_list = brdr_list.Select(brdr => new
                {
                    BRDR_ID = brdr.BRDR_ID,
                    GND = brdr.GND,
                    GGP_F = Convert.ToInt16(brdr.GGP_F)
                }).ToList();

                // Female inspection rows name their boarder in BRDR_FML_ID, and male rows in
                // BRDR_ML_ID below.
                var frmstdrlst = brdr_instmn.Where(brdr => brdr.GND == "F").Select(brdr => new
                {
                    BRDR_ID = brdr.BRDR_FML_ID,
                    GND = brdr.GND,
                    GGP_F = Convert.ToInt16(brdr.GGP_F)
                }).ToList();

                var mlstdrlst = brdr_instmn.Where(brdr => brdr.GND == "M").Select(brdr => new
                {
                    BRDR_ID = brdr.BRDR_ML_ID,
                    GND = brdr.GND,
                    GGP_F = Convert.ToInt16(brdr.GGP_F)
                }).ToList();

                // Union removes duplicates by comparing all three properties. For example, ("B1",
                // "F", 0) found both as an active boarder and in an inspection row appears once,
                // but ("B1", "F", 0) and ("B1", "F", 1) are both kept.
                var totalbrdr = temp_brdr_list.Union(frmstdrlst).Union(mlstdrlst).ToList();

                // AllowGet lets the action answer GET requests with JSON, which MVC otherwise
                // refuses.
                return Json( 
                    new {
                        Brdr_list = totalbrdr,
                        Brdr_instmn_list = brdr_instmn
                    }
                    , JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so errors reach the MVC pipeline
                // unchanged.
                throw;
            }
        }

        // SELECT BRDR ID (FOR GGP)
        public ActionResult BRDR_DETAIL(string BRDR_ID)
        {
            

            try
            {
                // FirstOrDefault gives null when no boarder has this ID, and Brdr_Detail is then
                // serialized as null.
                var brdr = mas_db.MAS_BRDR_ALL.Where(data => data.BRDR_ID == BRDR_ID)
                                              .Select(data => new { BRDR_ID = data.BRDR_ID, GND = data.GND, GGP_F = data.BRDR_TP == "GGP" ? 1 : 0 }).FirstOrDefault();
                return Json(new {
                    Brdr_Detail = brdr
                }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult HSGMATDT01_ADD_CHECK_MVMT(string SITE_ID, string HSG_ID, string GND, DateTime? TXN_DT)
        {

            try
            {
                bool allow = true;
                // Any mate transaction for the same site, housing and gender dated strictly after
                // TXN_DT with a positive NET_QTY blocks the add. For example, TXN_DT on the 10th
                // and a row on the 12th with NET_QTY 3 gives false, while a row on the 10th itself
                // does not block.
                var check_mate = hsg_db.TXN_HSG_MATE
                    .Where(s => s.SITE_ID == SITE_ID
                    && s.HSG_ID == HSG_ID
                    && s.TXN_DT > TXN_DT
                    && s.GND == GND
                    && s.NET_QTY > 0)
                    .FirstOrDefault();

                if (check_mate != null)
                {
                    allow = false;
                }
                

                // The response body is the bare boolean, true or false, not a wrapping object.
                return Json(allow, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
