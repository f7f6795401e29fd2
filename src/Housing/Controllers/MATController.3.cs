/*
 * Serves a housing screen with one day's boarder inspection records and the boarder choices that
 * go with them, as JSON. Two queries run on hsg_db: one lists the boarders active on the
 * inspection date, the other loads the inspection rows for the chosen date and gender. Their
 * results are reshaped into one anonymous shape and merged into a single dropdown list, which is
 * sent back with the inspection rows.
 */
namespace WelnoMex.Areas.Housing.Controllers
{
    using WelnoMex.App_Start;
    using WelnoMex.Areas.Housing.Models;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public partial class MATController : Controller
    {
        /// <summary>
        /// Answers GET requests as well as POST. INSMN_DT must match the stored inspection date
        /// exactly, time part included.
        /// </summary>
        public ActionResult HSGMATDT01_SELECT_BRDR_INSMN(string UK_KEY, string SITE_ID, string HSG_ID, DateTime INSMN_DT, string GND)
        {
            var Params = new
            {
                SITE_ID = SITE_ID,
                HSG_ID = HSG_ID,
                INSMN_DT = INSMN_DT,
                GND = GND,
                UK_KEY = UK_KEY
            };

            try
            {
                DateTime prevdate = Params.INSMN_DT.AddDays(-1);

                //Jira 288-Member Granparent and Father
                var grandparent_index = (from data in hsg_db.V_HSGMATDT01_BRDR_LIST
                                         where data.SITE_ID == Params.SITE_ID
                                         where Params.HSG_ID == data.HSG_ID
                                         where data.MVMT_DT <= Params.INSMN_DT
                                         where data.ACTV_ST == 0
                                         select new
                                         {
                                             // GGP_F becomes 1 only when BRDR_TP is "GGP" and 0
                                             // otherwise. The filter keeps boarders with ACTV_ST 0
                                             // whose MVMT_DT is on or before the inspection date.
                                             BRDR_ID = data.BRDR_ID,
                                             GND = data.GND,
                                             GGP_F = data.BRDR_TP == "GGP" ? 1 : 0
                                         }).ToList();
                //end

                var _data_ = (from data in hsg_db.V_HSGMATDT01_BRDR_INSMN
                              where data.SITE_ID == Params.SITE_ID
                              where Params.HSG_ID == data.HSG_ID
                              where Params.INSMN_DT == data.INSMN_DT
                              where Params.GND == data.GND
                              select new
                              {
                                  // UK_KEY is copied from the request into every row, so the
                                  // client can match the reply to its call.
                                  UK_KEY = Params.UK_KEY, // JIRA 1121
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
                              }).ToList();

                // Converts GGP_F to Int16 so all three projections have the same anonymous type,
                // with the same names, types and order. Union needs this to build.
                var FatherArray = (from brdr in grandparent_index // JIRA 288
                                   select new
                                   {
                                       BRDR_ID = brdr.BRDR_ID,
                                       GND = brdr.GND,
                                       GGP_F = Convert.ToInt16(brdr.GGP_F)
                                   }).ToList();
                // Only one of the female and male lists can have rows, because _data_ is already
                // filtered on the requested gender. With GND "F", MotherArray takes BRDR_FML_ID
                // from each row and SpouseArray stays empty.
                var MotherArray = (from brdr in _data_.Where(x => x.GND == "F").ToList()
                                   select new
                                   {
                                       BRDR_ID = brdr.BRDR_FML_ID,
                                       GND = brdr.GND,
                                       GGP_F = Convert.ToInt16(brdr.GGP_F) // JIRA 288 
                                   }).ToList();
                var SpouseArray = (from brdr in _data_.Where(x => x.GND == "M").ToList()
                                   select new
                                   {
                                       BRDR_ID = brdr.BRDR_ML_ID,
                                       GND = brdr.GND,
                                       GGP_F = Convert.ToInt16(brdr.GGP_F) // JIRA 288
                                   }).ToList();
                // Union removes duplicates using the anonymous type's value equality over BRDR_ID,
                // GND and GGP_F. A boarder found by both queries with the same three values
                // appears only once.
                var dd = FatherArray.Union(MotherArray).Union(SpouseArray).ToList();
                // DdlData feeds the dropdown and SelectedData holds the raw inspection rows. Both
                // lists are empty when nothing matches.
                return Json(new
                {
                    DdlData = dd,
                    SelectedData = _data_
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
