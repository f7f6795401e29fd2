/*
 * Returns, as JSON for one site and house on a farrowing date, the breeders to offer and the
 * farrowing records already saved for that date. Two queries run: one for active breeders moved in
 * on or before the date, and one for farrowing rows on that exact date. Breeders named in those
 * rows are merged into the first list, so a saved record's breeder still appears.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.App_Start;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        public ActionResult HSGFRRDT01_SELECT_BRDR_FRRW(string UK_KEY, string SITE_ID, string HSG_ID, DateTime FRRW_DT, string GND)
        {
            try
            {
                DateTime MVMNT_DT = FRRW_DT.AddDays(-1);
                // The comparison is <=, so breeders whose movement date equals the farrowing date
                // are included. Only rows with ACTV_ST of 0 are kept, and GGP_F becomes 1 when
                // BRDR_TP is "GGP", otherwise 0.
                var brdr_list = (from data in hsg_db.V_HSGFRRDT01_BRDR_LIST
                                 where data.SITE_ID == SITE_ID
                                 where HSG_ID == data.HSG_ID
                                 where data.MVMT_DT <= FRRW_DT
                                 where data.ACTV_ST == 0
                                 select new
                                 {
                                     data.BRDR_ID,
                                     data.GND,
                                     GGP_F = data.BRDR_TP.Equals("GGP") ? 1 : 0
                                 }).ToList();

                // FRRW_DT must match exactly, so a stored date with a different time of day is not
                // returned; only GND values "P" and "B" pass.
                var brdr_frrw = (from data in hsg_db.V_HSGFRRDT01_BRDR_FRRW
                                 where data.SITE_ID == SITE_ID
                                 where HSG_ID == data.HSG_ID
                                 where FRRW_DT == data.FRRW_DT
                                 where data.GND == "P" || data.GND == "B"
                                 select new
                                 {
                                     // The request's UK_KEY is copied onto every returned row.
                                     UK_KEY = UK_KEY,
                                     data.BRDR_FRRW_SK,
                                     data.USR_ID,
                                     data.SITE_ID,
                                     data.HSG_ID,
                                     data.FRRW_DT,
                                     data.RCRD_DT,
                                     data.GND,
                                     data.BRDR_FML_ID,
                                     data.GGP_F,
                                     data.PIGLT_BORN_TOT,
                                     data.CAUS_1,
                                     data.CAUS_1_QTY,
                                     data.CAUS_2,
                                     data.CAUS_2_QTY,
                                     data.CAUS_3,
                                     data.CAUS_3_QTY,
                                     data.ML_QTY,
                                     data.FML_QTY,
                                     data.PIGLT_TOT,
                                     data.WGHT_TOT,
                                     data.WGHT_AV,
                                     data.REM,
                                     data.NO_OF_FRRW,
                                     data.PIGLT_LOST,
                                     data.PIGLT_NET,
                                     data.DT_OF_WEAN
                                 }).ToList();

                // Both lists are projected to the same shape, with GGP_F as Int16, so Union can
                // combine them.
                var all_brdrs = brdr_list.Select(brdr => new
                {
                    brdr.BRDR_ID,
                    brdr.GND,
                    GGP_F = Convert.ToInt16(brdr.GGP_F)
                }).ToList();
                var frrw_brdrs = brdr_frrw.Select(brdr => new
                {
                    BRDR_ID = brdr.BRDR_FML_ID,
                    brdr.GND,
                    GGP_F = Convert.ToInt16(brdr.GGP_F)
                }).ToList();


                // Union drops duplicates by comparing all three fields: a breeder in both lists
                // with equal GND and GGP_F appears once, but the same BRDR_ID with a different
                // GGP_F appears twice.
                var brdrs = all_brdrs.Union(frrw_brdrs).ToList();

                // AllowGet lets a GET request receive this JSON; brds_lst holds the merged
                // breeders and ntrs_lst the farrowing rows.
                return Json(new { brds_lst = brdrs, ntrs_lst = brdr_frrw }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
