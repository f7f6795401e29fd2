/*
 * Two POST actions save one day's AVY_BRDR_INSMN entries for a site and house in three steps: they
 * drop or reset the stored rows whose BRDR_FML_ID was not posted again, upsert the day's GND "X"
 * TXN_HSG_MATE row, and then write the posted rows. HSGMATDT01_INSMN_INSERT inserts or updates
 * rows and sets each listed MAS_BRDR_ALL row to GND "X" through mas_db; removed rows go through
 * RevertSowGnd, and the reduce list overwrites NET_QTY at the end. HSGMATDT01_INSMNST_INSERT
 * instead sets BRDR_ST and BRDR_ST_CHG_DATE on the latest row of each posted BRDR_FML_ID. The four
 * check actions query BRDR_MVMT in tfr_db and TXN_HSG_MATE, and return a JSON bool that is false
 * when a later record exists. Each write calls SaveChanges at once and nothing here spans the
 * steps with one transaction, so an exception part way leaves the earlier saves committed.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {
        /// <summary>
        /// Removals are saved before the upserts run, and the reduce list is applied last. On
        /// success the action returns an empty JSON string; any exception propagates to the caller.
        /// </summary>
        [HttpPost]
        public ActionResult HSGMATDT01_INSMN_INSERT(List<TXN_HSG_MATE> TXN_HSG_MATE, List<AVY_BRDR_INSMN> AVY_BRDR_INSMN, List<TXN_HSG_MATE> TXN_HSG_MATE_REDUCE, AVY_BRDR_INSMN AVY_BRDR_INSMN_DEL)
        {
            try
            {
                // AVY_BRDR_INSMN_DEL supplies only the key of the day being saved (SITE_ID,
                // HSG_ID, INSMN_DT). When a list is also posted, the stored rows of that day are
                // pruned down to the listed females.
                if (AVY_BRDR_INSMN != null && AVY_BRDR_INSMN_DEL != null)
                {
                    // ToList loads the day's rows first, so the next filter runs in memory against
                    // the posted list; LINQ to Entities cannot translate Any over a local list of
                    // entity objects.
                    var AVY_BRDR_INSMN_DELS = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == AVY_BRDR_INSMN_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_INSMN_DEL.HSG_ID && s.INSMN_DT == AVY_BRDR_INSMN_DEL.INSMN_DT).ToList();
                    // Matching uses BRDR_FML_ID alone. Example: stored females A, B and C with A
                    // and C posted leave only B to remove.
                    var New_AVY_BRDR_INSMN_DELS = AVY_BRDR_INSMN_DELS.Where(a => !AVY_BRDR_INSMN.Any(s => s.BRDR_FML_ID == a.BRDR_FML_ID)).ToList();
                    if (New_AVY_BRDR_INSMN_DELS.Count() > 0)
                    {
                        foreach (var item in New_AVY_BRDR_INSMN_DELS)
                        {
                            hsg_db.AVY_BRDR_INSMN.Remove(item);
                            // RevertSowGnd saves mas_db at once for each row, while the hsg_db
                            // removals wait for the single SaveChanges after the loop.
                            RevertSowGnd(item.BRDR_FML_ID);
                        }
                        hsg_db.SaveChanges();
                    }
                }
                else if (AVY_BRDR_INSMN == null && AVY_BRDR_INSMN_DEL != null)
                {
                    // With no list posted, every stored row of that day is removed and reverted,
                    // which clears the day completely.
                    var AVY_BRDR_INSMN_DELS = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == AVY_BRDR_INSMN_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_INSMN_DEL.HSG_ID && s.INSMN_DT == AVY_BRDR_INSMN_DEL.INSMN_DT).ToList();
                    if (AVY_BRDR_INSMN_DELS.Count() > 0)
                    {
                        foreach (var item in AVY_BRDR_INSMN_DELS)
                        {
                            hsg_db.AVY_BRDR_INSMN.Remove(item);
                            RevertSowGnd(item.BRDR_FML_ID);
                        }
                        hsg_db.SaveChanges();
                    }
                }
                if (TXN_HSG_MATE != null)
                {
                    foreach (var item in TXN_HSG_MATE)
                    {
                        // The day's X row is updated even when its net falls to 0 (a reverted insemination);
                        // only a new row needs a net above 0.
                        if (item.NET_QTY > 0 || hsg_db.TXN_HSG_MATE.Any(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "X" && s.TXN_DT == item.TXN_DT))
                        {
                            // FirstOrDefault picks the day's GND "X" row for this site and house,
                            // if there is one.
                            var MATS = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "X" && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                            if (MATS == null)
                            {
                                // Both user ids are written as 1, here and in every other insert
                                // and update in these actions.
                                TXN_HSG_MATE MAT = new TXN_HSG_MATE();
                                MAT.USR_ID = 1;
                                MAT.SITE_ID = item.SITE_ID;
                                MAT.HSG_ID = item.HSG_ID;
                                MAT.TXN_DT = item.TXN_DT;
                                MAT.RCRD_DT = DateTime.Now;
                                MAT.GND = "X";
                                MAT.INSMN_TOT = item.INSMN_TOT;
                                MAT.NET_QTY = item.NET_QTY;
                                MAT.UDT_USR_ID = 1;
                                MAT.UDT_DT = DateTime.Now;
                                hsg_db.Entry(MAT).State = EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                // On update RCRD_DT keeps its first value and only UDT_DT is
                                // refreshed. INSMN_TOT and NET_QTY are replaced by the posted
                                // values, not added to.
                                MATS.USR_ID = 1;
                                MATS.SITE_ID = item.SITE_ID;
                                MATS.HSG_ID = item.HSG_ID;
                                MATS.TXN_DT = item.TXN_DT;
                                MATS.INSMN_TOT = item.INSMN_TOT;
                                MATS.NET_QTY = item.NET_QTY;
                                MATS.UDT_USR_ID = 1;
                                MATS.UDT_DT = DateTime.Now;
                                hsg_db.Entry(MATS).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }

                if (AVY_BRDR_INSMN != null)
                {
                    foreach (var item in AVY_BRDR_INSMN)
                    {
                        // The lookup key includes INSMN_DT, so the same female on another day gets
                        // a row of its own.
                        var SN = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_FML_ID == item.BRDR_FML_ID && s.INSMN_DT == item.INSMN_DT).FirstOrDefault();
                        if (SN == null)
                        {
                            // New rows start with BRDR_ST 6, the same value
                            // HSGMATDT01_INSMNST_INSERT restores when it drops a status change.
                            AVY_BRDR_INSMN SNS = new AVY_BRDR_INSMN();
                            SNS.USR_ID = 1;
                            SNS.AVY_BRDR_INSMN_ID = item.AVY_BRDR_INSMN_ID;
                            SNS.SITE_ID = item.SITE_ID;
                            SNS.HSG_ID = item.HSG_ID;
                            SNS.RCRD_DT = DateTime.Now;
                            SNS.INSMN_DT = item.INSMN_DT;
                            SNS.BRDR_FML_ID = item.BRDR_FML_ID;
                            SNS.GGP_F = item.GGP_F;
                            SNS.BRDR_ML_ID = item.BRDR_ML_ID;
                            SNS.BRDR_ST = 6;
                            hsg_db.Entry(SNS).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // An existing row keeps its BRDR_ST and BRDR_ST_CHG_DATE; only
                            // RCRD_DT, GGP_F and BRDR_ML_ID change.
                            SN.RCRD_DT = DateTime.Now;
                            SN.BRDR_FML_ID = item.BRDR_FML_ID;
                            SN.GGP_F = item.GGP_F;
                            SN.BRDR_ML_ID = item.BRDR_ML_ID;
                            hsg_db.Entry(SN).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }

                        // The master row whose BRDR_ID equals the female id is set to GND "X"
                        // whatever its current value.
                        var BRDRs = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_FML_ID).FirstOrDefault();
                        if (BRDRs != null)
                        {
                            BRDRs.GND = "X";
                            mas_db.Entry(BRDRs).State = EntityState.Modified;
                            mas_db.SaveChanges();
                        }
                    }
                }

                if (TXN_HSG_MATE_REDUCE != null)
                {
                    foreach (var item in TXN_HSG_MATE_REDUCE)
                    {
                        // Unlike the upsert above, this lookup matches the GND carried by the
                        // item. An item with no stored row is skipped, not inserted.
                        var MATN = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                        if (MATN != null)
                        {
                            // The posted NET_QTY is stored as it is; no subtraction happens here.
                            MATN.NET_QTY = item.NET_QTY;
                            MATN.UDT_USR_ID = 1;
                            MATN.UDT_DT = DateTime.Now;
                            hsg_db.Entry(MATN).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A reverted insemination gives the sow back the GND "F" that the insemination turned into "X".
        /// </summary>
        void RevertSowGnd(string BRDR_FML_ID)
        {
            // Only a master row currently at GND "X" is changed, so a female at any other GND
            // keeps it.
            var BRDRs = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == BRDR_FML_ID && s.GND == "X").FirstOrDefault();
            if (BRDRs != null)
            {
                BRDRs.GND = "F";
                mas_db.Entry(BRDRs).State = EntityState.Modified;
                mas_db.SaveChanges();
            }
        }

        /// <summary>
        /// Follows the same three-step pattern as HSGMATDT01_INSMN_INSERT, but it never removes
        /// rows. The day is matched on BRDR_ST_CHG_DATE, and the posted list sets status fields
        /// instead of creating rows.
        /// </summary>
        [HttpPost]
        public ActionResult HSGMATDT01_INSMNST_INSERT(List<TXN_HSG_MATE> TXN_HSG_MATE, List<AVY_BRDR_INSMN> AVY_BRDR_INSMN, AVY_BRDR_INSMN AVY_BRDR_INSMN_DEL)
        {
            try
            {

                if (AVY_BRDR_INSMN != null && AVY_BRDR_INSMN_DEL != null)
                {
                    // The day's status changes are the inseminations whose status changed on that day
                    // (AVY_BRDR_INSMN_DEL.INSMN_DT is the dialog's day); a dropped one goes back to the
                    // status an insemination is saved with.
                    var AVY_BRDR_INSMN_DELS = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == AVY_BRDR_INSMN_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_INSMN_DEL.HSG_ID && s.BRDR_ST_CHG_DATE == AVY_BRDR_INSMN_DEL.INSMN_DT).ToList();
                    // As in the insert action, females are compared by BRDR_FML_ID only, and a
                    // listed female is left for the status step below.
                    var New_AVY_BRDR_INSMN_DELS = AVY_BRDR_INSMN_DELS.Where(a => !AVY_BRDR_INSMN.Any(s => s.BRDR_FML_ID == a.BRDR_FML_ID)).ToList();
                    if (New_AVY_BRDR_INSMN_DELS.Count() > 0)
                    {
                        foreach (var item in New_AVY_BRDR_INSMN_DELS)
                        {
                            // Setting BRDR_ST to 6 and clearing BRDR_ST_CHG_DATE takes the row out
                            // of this day's set, so the next save of the same day does not find it
                            // again.
                            item.RCRD_DT = DateTime.Now;
                            item.BRDR_ST = 6;
                            item.BRDR_ST_CHG_DATE = null;
                            hsg_db.Entry(item).State = EntityState.Modified;
                        }
                        hsg_db.SaveChanges();
                    }
                }
                else if (AVY_BRDR_INSMN == null && AVY_BRDR_INSMN_DEL != null)
                {
                    // With no list posted, every row whose status changed on that day is reset.
                    var AVY_BRDR_INSMN_DELS = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == AVY_BRDR_INSMN_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_INSMN_DEL.HSG_ID && s.BRDR_ST_CHG_DATE == AVY_BRDR_INSMN_DEL.INSMN_DT).ToList();
                    if (AVY_BRDR_INSMN_DELS.Count() > 0)
                    {
                        foreach (var item in AVY_BRDR_INSMN_DELS)
                        {
                            item.RCRD_DT = DateTime.Now;
                            item.BRDR_ST = 6;
                            item.BRDR_ST_CHG_DATE = null;
                            hsg_db.Entry(item).State = EntityState.Modified;
                        }
                        hsg_db.SaveChanges();
                    }
                }
                if (TXN_HSG_MATE != null)
                {
                    foreach (var item in TXN_HSG_MATE)
                    {
                        // This upsert has no NET_QTY gate, so the GND "X" row is created or
                        // updated even at NET_QTY 0. CHG_ST is written here in place of INSMN_TOT.
                        var MATS = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "X" && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                        if (MATS == null)
                        {
                            TXN_HSG_MATE MAT = new TXN_HSG_MATE();
                            MAT.USR_ID = 1;
                            MAT.SITE_ID = item.SITE_ID;
                            MAT.HSG_ID = item.HSG_ID;
                            MAT.TXN_DT = item.TXN_DT;
                            MAT.RCRD_DT = DateTime.Now;
                            MAT.GND = "X";
                            MAT.CHG_ST = item.CHG_ST;
                            MAT.NET_QTY = item.NET_QTY;
                            MAT.UDT_USR_ID = 1;
                            MAT.UDT_DT = DateTime.Now;
                            hsg_db.Entry(MAT).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // On update INSMN_TOT keeps whatever value it already had.
                            MATS.USR_ID = 1;
                            MATS.SITE_ID = item.SITE_ID;
                            MATS.HSG_ID = item.HSG_ID;
                            MATS.TXN_DT = item.TXN_DT;
                            MATS.CHG_ST = item.CHG_ST;
                            MATS.NET_QTY = item.NET_QTY;
                            MATS.UDT_USR_ID = 1;
                            MATS.UDT_DT = DateTime.Now;
                            hsg_db.Entry(MATS).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                if (AVY_BRDR_INSMN != null)
                {
                    foreach (var item in AVY_BRDR_INSMN)
                    {
                        // The sow's latest insemination in the house takes the new status.
                        var BRDRC = hsg_db.AVY_BRDR_INSMN.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_FML_ID == item.BRDR_FML_ID).OrderByDescending(s => s.INSMN_DT).FirstOrDefault();
                        // A female with no stored row in this house is skipped, so this step
                        // changes status but never creates a row. Because rows are ordered by
                        // INSMN_DT descending, only the newest row changes and any earlier row of
                        // the same female keeps its old status.
                        if (BRDRC != null)
                        {
                            BRDRC.RCRD_DT = DateTime.Now;
                            BRDRC.BRDR_ST = item.BRDR_ST;
                            // The BRDR_ST_CHG_DATE written here is the value the reset query above
                            // matches on a later save of the same day.
                            BRDRC.BRDR_ST_CHG_DATE = item.BRDR_ST_CHG_DATE;
                            hsg_db.Entry(BRDRC).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                return Json("");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Answers GET requests with a JSON bool, where true means no conflicting movement was
        /// found.
        /// </summary>
        public ActionResult HSGMATDT01_REVERT_CHECK_MVMT(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, DateTime? NEW_ARRV_DT, string BRDR_ID)
        {
            try
            {
                bool W_STATUS = true;
                // A conflict is an active movement (ACTV_ST not 0) of this BRDR_ID on or after
                // MVMT_DT with the same NEW_ARRV_DT. Only the first match is fetched, because its
                // existence is all that counts.
                var BRDR_MVMTS = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT >= MVMT_DT && s.NEW_ARRV_DT == NEW_ARRV_DT && s.ACTV_ST != 0).FirstOrDefault();
                // A found movement sets false only when BRDR_ID is not empty.
                if (BRDR_MVMTS != null && BRDR_ID != "")
                {
                    W_STATUS = false;
                }
                return Json(W_STATUS, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Either later record makes the answer false, and both queries run even when the first has
        /// already found one.
        /// </summary>
        public ActionResult HSGMATDT01_ADD_CHECK_LOST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            try
            {
                bool W_STATUS = true;
                // Any movement in the house strictly after MVMT_DT counts, for any breeder and any
                // ACTV_ST.
                var BRDR_MVMTS = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                if (BRDR_MVMTS != null)
                {
                    W_STATUS = false;
                }

                // Only rows of the given GND dated after MVMT_DT with NET_QTY above 0 set false; a
                // row brought down to 0 does not.
                var GUST_MATS = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                if (GUST_MATS != null)
                {
                    W_STATUS = false;
                }

                return Json(W_STATUS, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult HSGMATDT01_REVERT_CHECK_LOST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT, string BRDR_ID, int LOST_TP)
        {
            try
            {
                // LOST_TP 0 becomes 3, 1 becomes 4, and other values pass through unchanged.
                // Example: LOST_TP 0 turns into 3, so a later movement with ACTV_ST 3 is ignored
                // while one with ACTV_ST 4 sets false.
                if (LOST_TP == 0)
                {
                    LOST_TP = 3;
                }
                else if (LOST_TP == 1)
                {
                    LOST_TP = 4;
                }

                bool W_STATUS = true;
                // Only movements of this BRDR_ID strictly after MVMT_DT count, and those whose
                // ACTV_ST equals the mapped LOST_TP are ignored.
                var BRDR_MVMTS = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT && s.ACTV_ST != LOST_TP).FirstOrDefault();
                if (BRDR_MVMTS != null && BRDR_ID != "")
                {
                    W_STATUS = false;
                }
                // This check is stricter than the add checks: any later TXN_HSG_MATE row of this
                // GND sets false, even one with NET_QTY 0.
                var GUST_MAT = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.GND == GND && s.TXN_DT > MVMT_DT).FirstOrDefault();
                if (GUST_MAT != null)
                {
                    W_STATUS = false;
                }
                return Json(W_STATUS, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same two queries as HSGMATDT01_ADD_CHECK_LOST, so both give the same answer for
        /// the same arguments.
        /// </summary>
        public ActionResult HSGMATDT01_ADD_CHECK_INSMN(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            try
            {
                bool W_STATUS = true;
                // As in the lost check, any movement in the house after MVMT_DT counts, whatever
                // its breeder or status.
                var BRDR_MVMTS = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                if (BRDR_MVMTS != null)
                {
                    W_STATUS = false;
                }

                var GUST_MATS = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY > 0).FirstOrDefault();
                if (GUST_MATS != null)
                {
                    W_STATUS = false;
                }

                return Json(W_STATUS, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
