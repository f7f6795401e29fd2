/*
 * Answers JSON requests for the housing FRR screens. One action builds the boarder pick list for a
 * new FRR entry by merging active boarders in a house with family IDs taken from loss records on
 * the same date. Another looks up one boarder's gender and a GGP flag. The third reports whether a
 * movement with positive net quantity exists after a given date. Each action reads hsg_db or
 * mas_db and replies with JsonRequestBehavior.DenyGet, so only POST requests get a JSON result.
 */
namespace WelnoMex.Areas.Housing.Controllers
{
    using WelnoMex.Areas.Housing.Models;
    using WelnoMex.Areas.Master.Models;
    using WelnoMex.App_Start;
    using WelnoMex.Controllers;
    using System;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Web.Mvc;


    public partial class FRRController : Controller
    {
        //SELECT BRDR ID สำหรับตอน FRR เพิ่มใหม่
        public ActionResult HSGFRRDT01_SELECT_BRDR_FRRWL(string UK_KEY, string SITE_ID, string HSG_ID, DateTime LOST_DT, string GND)
        {
            try
            {
                //วันที่ทำปัจจุบันก่อนวันที่ต้องการทำ 1 วัน
                DateTime before_lost_dt = LOST_DT.AddDays(-1);

                // Takes boarders in this site and house with ACTV_ST 0 whose movement date is on
                // or before LOST_DT; the GND argument is not applied here, so every gender is
                // included.
                var list_brdr = (from data in hsg_db.V_HSGFRRDT01_BRDR_LIST
                                 where data.SITE_ID == SITE_ID
                                 where HSG_ID == data.HSG_ID
                                 where data.MVMT_DT <= LOST_DT
                                 where data.ACTV_ST == 0
                                 select new
                                 {
                                     BRDR_ID = data.BRDR_ID,
                                     GND = data.GND,
                                 }).ToList();


                // Loss records must match site, house, LOST_DT and GND exactly; UK_KEY is copied
                // into each row so the caller can tie the rows back to its request.
                var dt = (from data in hsg_db.V_HSGFRRDT01_BRDR_LOST_C
                          where data.SITE_ID == SITE_ID
                          where HSG_ID == data.HSG_ID
                          where LOST_DT == data.LOST_DT
                          where GND == data.GND
                          select new
                          {
                              UK_KEY = UK_KEY,
                              BRDR_LOST_SK = data.BRDR_LOST_SK,
                              USR_ID = data.USR_ID,
                              SITE_ID = data.SITE_ID,
                              HSG_ID = data.HSG_ID,
                              RCRD_DT = data.RCRD_DT,
                              LOST_DT = data.LOST_DT,
                              BRDR_FML_ID = data.BRDR_FML_ID,
                              PIGLT_QTY = data.PIGLT_QTY,
                              CAUS_1 = data.CAUS_1,
                              CAUS_1_DIE_QTY = data.CAUS_1_DIE_QTY,
                              CAUS_1_DSCRD_QTY = data.CAUS_1_DSCRD_QTY,
                              CAUS_2 = data.CAUS_2,
                              CAUS_2_DIE_QTY = data.CAUS_2_DIE_QTY,
                              CAUS_2_DSCRD_QTY = data.CAUS_2_DSCRD_QTY,
                              CAUS_3 = data.CAUS_3,
                              CAUS_3_DIE_QTY = data.CAUS_3_DIE_QTY,
                              CAUS_3_DSCRD_QTY = data.CAUS_3_DSCRD_QTY,
                              PIGLT_NET = data.PIGLT_NET,
                              GND = data.GND,
                          }).ToList();

                var list_brdr_fml = list_brdr.Select(brdr => new { BRDR_ID = brdr.BRDR_ID, GND = brdr.GND }).ToList();
                // Only loss rows whose GND is "B" add their BRDR_FML_ID, so those family IDs join
                // the pick list even when they are missing from the active boarder list.
                var list_brdr_mom = dt.Where(brdr => brdr.GND == "B").Select(brdr => new { BRDR_ID = brdr.BRDR_FML_ID, GND = brdr.GND }).ToList();

                // Union compares the anonymous objects by BRDR_ID and GND, so for active
                // {A1,B},{A2,B} plus loss {A1,B} the list is {A1,B},{A2,B}.
                var list = list_brdr_fml.Union(list_brdr_mom).ToList();

                return Json(new { Result = list, dt = dt } , JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so this catch adds no
                // handling.
                throw;
            }
        }

        //Get BRDR_ID Details
        public ActionResult BRDR_DETAIL(string BRDR_ID)
        {
            try
            {
                // FirstOrDefault leaves Result null when no boarder matches; GGP_F is 1 only when
                // BRDR_TP is "GGP".
                var dt = (from data in mas_db.MAS_BRDR_ALL
                          where data.BRDR_ID == BRDR_ID
                          select new
                          {
                              BRDR_ID = data.BRDR_ID,
                              GND = data.GND,
                              GGP_F = (data.BRDR_TP == "GGP" ? 1 : 0),
                          }).FirstOrDefault();

                return Json(new { Result = dt }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // ตรวจสอบ ได้ ร ที่ ตั้ง ขัง ย้าย ขาย ออก รับ เพิ่ม ตาม GND = พ่อ,แม่,สุกร
        public ActionResult HSGFRRDT01_ADD_CHECK_MVMT(string SITE_ID, string HSG_ID,string GND, DateTime? TXN_DT)
        {
            try
            {
                // True means no later movement was found; it turns false once any matching row
                // exists.
                bool frrw = true;   //ไม่พบรายการย้าย

                // ตรวจสอบ รายการย้าย งวดที่มี หรือไม่
               var txn = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > TXN_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();

                // One match is enough, because any movement of this gender after TXN_DT with
                // NET_QTY above zero makes the answer false.
                if (txn != null)
                {
                    frrw = false;    //พบรายการย้าย
                }

                // The reply is a bare boolean, not wrapped in a Result object like the other
                // actions.
                return Json(frrw, JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
