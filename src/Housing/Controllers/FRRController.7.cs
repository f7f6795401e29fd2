/*
 * Records, replaces and reverses boarder losses for one housing unit on one day, keeping three
 * stores in step: loss and movement rows in tfr_db, per-GND daily totals in hsg_db, and boarder
 * master data read from mas_db. When BRDR_LOST_DEL is posted, existing loss rows for its site,
 * housing and date that are absent from the posted BRDR_LOST are undone first. Undoing a loss
 * gives the count back to NET_QTY and reactivates the boarder's movement. The posted daily rows
 * are then upserted. Each posted loss carries active movements forward to the loss date and marks
 * the boarder lost, and TXN_HSG_FRRW_REDUCE finally overwrites the totals.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Transfer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        /// <summary>
        /// Any argument may be null, and each block below runs only when its argument is present.
        /// The blocks run in a fixed order, so reversals are applied before TXN_HSG_FRRW_REDUCE
        /// replaces the totals at the end.
        /// </summary>
        [HttpPost]
        public ActionResult HSGFRRDT01_LOST_INSERT(
           List<TXN_HSG_FRRW> TXN_HSG_FRRW
           , List<BRDR_LOST> BRDR_LOST
           , List<TXN_HSG_FRRW> TXN_HSG_FRRW_REDUCE
           , BRDR_LOST BRDR_LOST_DEL)
        {
            try
            {
                // Partial delete: the posted BRDR_LOST list is the full set of losses to keep for
                // BRDR_LOST_DEL's site, housing and date.
                if (BRDR_LOST != null && BRDR_LOST_DEL != null)
                {
                    var del_list = tfr_db.BRDR_LOST
                        .Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT)
                        .ToList();

                    // Keeps existing rows whose BRDR_ID is not among the posted losses. For
                    // example, existing boarders 5, 7 and 9 with 5 and 9 posted leave only 7 to
                    // reverse.
                    var filters_list = del_list.Where(a => !BRDR_LOST.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();

                    if (filters_list.Count() > 0)
                    {
                        foreach (var item in filters_list)
                        {
                            // The boarder's master row supplies the GND used to find the day
                            // totals row that the loss was counted in.
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            if (TXN_HSG_FRRW_REDUCE != null && GND.GND != TXN_HSG_FRRW_REDUCE[0].GND) continue; // the dialog holds one GND's losses

                            // Reversing a loss: LOST_TP 0 was counted in DIED_TOT and LOST_TP 1 in
                            // DSCRD_TOT, so one is taken off that total and one is added back to
                            // NET_QTY. Any other LOST_TP leaves the totals alone but still resets
                            // the movement and removes the loss row.
                            if (item.LOST_TP == 0)
                            {
                                var db = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT).FirstOrDefault();

                                db.DIED_TOT = db.DIED_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;

                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }
                            else if (item.LOST_TP == 1)
                            {
                                var db = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT).FirstOrDefault();

                                db.DSCRD_TOT = db.DSCRD_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;

                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }

                            // Status 3 or 4 is what the insert step below sets on a boarder's
                            // movement for its loss date; putting it back to 0 makes that movement
                            // active again.
                            var mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();
                            if (mvmt != null)
                            {
                                mvmt.ACTV_ST = 0;
                                tfr_db.Entry(mvmt).State = System.Data.Entity.EntityState.Modified;
                            }

                            tfr_db.BRDR_LOST.Remove(item);
                        }
                        // Both contexts are saved once after the loop, hsg_db first, so each
                        // context commits the whole batch of reversals together.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }

                }
                else if (BRDR_LOST == null && BRDR_LOST_DEL != null)
                {
                    // With no losses posted, every loss row on BRDR_LOST_DEL's date is reversed,
                    // subject to the same GND filter and the same steps as the partial delete
                    // above.
                    var del_list = tfr_db.BRDR_LOST
                        .Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT)
                        .ToList();

                    if (del_list.Count() > 0)
                    {
                        foreach (var item in del_list)
                        {
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            if (TXN_HSG_FRRW_REDUCE != null && GND.GND != TXN_HSG_FRRW_REDUCE[0].GND) continue; // the dialog holds one GND's losses

                            if (item.LOST_TP == 0)
                            {
                                var db = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT).FirstOrDefault();

                                db.DIED_TOT = db.DIED_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;

                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }
                            else if (item.LOST_TP == 1)
                            {
                                var db = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND && s.TXN_DT == item.LOST_DT).FirstOrDefault();

                                db.DSCRD_TOT = db.DSCRD_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;

                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }

                            var mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();
                            if (mvmt != null)
                            {
                                mvmt.ACTV_ST = 0;
                                tfr_db.Entry(mvmt).State = System.Data.Entity.EntityState.Modified;
                            }

                            tfr_db.BRDR_LOST.Remove(item);
                        }
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }

                // Upserts each posted day row keyed by site, housing, GND and TXN_DT. An existing
                // row gets only NET_QTY and its update fields replaced; DIED_TOT and DSCRD_TOT are
                // left for TXN_HSG_FRRW_REDUCE, and creator and updater ids are fixed at 1.
                if (TXN_HSG_FRRW != null)
                {
                    foreach (var item in TXN_HSG_FRRW)
                    {
                        TXN_HSG_FRRW hsgfrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                        if (hsgfrrw == null)
                        {
                            hsgfrrw = new TXN_HSG_FRRW();

                            hsgfrrw.USR_ID = 1;
                            hsgfrrw.SITE_ID = item.SITE_ID;
                            hsgfrrw.HSG_ID = item.HSG_ID;
                            hsgfrrw.TXN_DT = item.TXN_DT;
                            hsgfrrw.RCRD_DT = DateTime.Now;
                            hsgfrrw.GND = item.GND;
                            hsgfrrw.NET_QTY = item.NET_QTY;
                            hsgfrrw.UDT_USR_ID = 1;
                            hsgfrrw.UDT_DT = DateTime.Now;

                            hsg_db.Entry(hsgfrrw).State = System.Data.Entity.EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            hsgfrrw.USR_ID = 1;
                            hsgfrrw.SITE_ID = item.SITE_ID;
                            hsgfrrw.HSG_ID = item.HSG_ID;
                            hsgfrrw.TXN_DT = item.TXN_DT;
                            hsgfrrw.NET_QTY = item.NET_QTY;
                            hsgfrrw.UDT_USR_ID = 1;
                            hsgfrrw.UDT_DT = DateTime.Now;

                            hsg_db.Entry(hsgfrrw).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                // For each posted loss, movements are carried forward first, then the boarder's
                // movement is marked lost, then the loss row is upserted.
                if (BRDR_LOST != null)
                {
                    foreach (var item in BRDR_LOST)
                    {
                        // Active movements (ACTV_ST 0) dated before the loss day are carried to
                        // it. For a loss on day 10, rows for the same site and housing dated day 9
                        // or earlier qualify, whichever boarder they belong to.
                        DateTime previous_dt = item.LOST_DT.AddDays(-1);

                        var mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.MVMT_DT <= previous_dt && s.ACTV_ST == 0).ToList();
                        if (mvmt != null)
                        {
                            foreach (var subitem in mvmt)
                            {
                                var brdmvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == subitem.SITE_ID && s.HSG_ID == subitem.HSG_ID && s.BRDR_ID == subitem.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0).FirstOrDefault();
                                // A copy is made only when the boarder has no active row on the
                                // loss date yet. Because each carry is saved at once, another
                                // earlier row for the same boarder, or a later loss on the same
                                // date, finds the new row and skips.
                                if (brdmvmt == null)
                                {
                                    // The copy is dated LOST_DT and active. It takes DOC_CODE and
                                    // NEW_ARRV_DT from the earlier row and BRDR_TP from the
                                    // boarder's master row.
                                    BRDR_MVMT brd = new BRDR_MVMT();

                                    var get_brdr_tp = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == subitem.BRDR_ID).FirstOrDefault();

                                    brd.DOC_CODE = subitem.DOC_CODE;
                                    brd.BRDR_ID = subitem.BRDR_ID;
                                    brd.BRDR_TP = get_brdr_tp.BRDR_TP;
                                    brd.SITE_ID = subitem.SITE_ID;
                                    brd.HSG_ID = subitem.HSG_ID;
                                    brd.NEW_ARRV_DT = subitem.NEW_ARRV_DT;
                                    brd.MVMT_DT = item.LOST_DT;
                                    brd.ACTV_ST = 0;
                                    brd.CRT_USR_ID = 1;
                                    brd.CRT_DT = DateTime.Now;

                                    tfr_db.Entry(brd).State = System.Data.Entity.EntityState.Added;

                                    // The earlier active row is looked up again by its own date
                                    // and set to ACTV_ST 1, so it stops being active and the copy
                                    // dated LOST_DT takes its place.
                                    var brdmvmt2 = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == subitem.SITE_ID && s.HSG_ID == subitem.HSG_ID && s.BRDR_ID == subitem.BRDR_ID && s.MVMT_DT == subitem.MVMT_DT && s.ACTV_ST == 0).FirstOrDefault();
                                    brdmvmt2.ACTV_ST = 1;
                                    brdmvmt2.UDT_USR_ID = 1;
                                    brdmvmt2.UDT_DT = System.DateTime.Now;

                                    tfr_db.Entry(brdmvmt2).State = System.Data.Entity.EntityState.Modified;
                                    tfr_db.SaveChanges();
                                }
                            }
                        }

                        // Marks the lost boarder's active row on the loss date, which may be the
                        // one just carried forward. LOST_TP 0 gives status 3 and any other LOST_TP
                        // gives 4. If no active row exists for the boarder on that date, nothing
                        // is marked.
                        var get_record = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0).FirstOrDefault();
                        if (get_record != null)
                        {
                            get_record.ACTV_ST = item.LOST_TP == 0 ? 3 : 4;
                            get_record.UDT_USR_ID = 1;
                            get_record.UDT_DT = DateTime.Now;

                            tfr_db.Entry(get_record).State = System.Data.Entity.EntityState.Modified;
                            tfr_db.SaveChanges();
                        }

                        // Upserts the loss keyed by site, housing, boarder and date. A loss posted
                        // again replaces the type and causes and refreshes RCRD_DT.
                        var brdlst = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.LOST_DT == item.LOST_DT).FirstOrDefault();
                        if (brdlst == null)
                        {
                            brdlst = new BRDR_LOST();

                            brdlst.USR_ID = 1;
                            brdlst.SITE_ID = item.SITE_ID;
                            brdlst.HSG_ID = item.HSG_ID;
                            brdlst.RCRD_DT = DateTime.Now;
                            brdlst.LOST_DT = item.LOST_DT;
                            brdlst.BRDR_ID = item.BRDR_ID;
                            brdlst.LOST_TP = item.LOST_TP;
                            brdlst.CAUS_1 = item.CAUS_1;
                            brdlst.CAUS_2 = item.CAUS_2;
                            brdlst.CAUS_3 = item.CAUS_3;

                            tfr_db.Entry(brdlst).State = System.Data.Entity.EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            brdlst.RCRD_DT = DateTime.Now;
                            brdlst.BRDR_ID = item.BRDR_ID;
                            brdlst.LOST_TP = item.LOST_TP;
                            brdlst.CAUS_1 = item.CAUS_1;
                            brdlst.CAUS_2 = item.CAUS_2;
                            brdlst.CAUS_3 = item.CAUS_3;

                            tfr_db.Entry(brdlst).State = System.Data.Entity.EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }

                // Runs last, so the posted DIED_TOT, DSCRD_TOT and NET_QTY overwrite whatever the
                // reversals and upsert above left. Rows that do not exist yet are skipped rather
                // than created.
                if (TXN_HSG_FRRW_REDUCE != null)
                {
                    foreach (var item in TXN_HSG_FRRW_REDUCE)
                    {
                        TXN_HSG_FRRW hsgfrrw = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                        if (hsgfrrw != null)
                        {
                            hsgfrrw.DIED_TOT = item.DIED_TOT;
                            hsgfrrw.DSCRD_TOT = item.DSCRD_TOT;
                            hsgfrrw.NET_QTY = item.NET_QTY;
                            hsgfrrw.UDT_USR_ID = 1;
                            hsgfrrw.UDT_DT = DateTime.Now;

                            hsg_db.Entry(hsgfrrw).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                // The empty JSON string only signals success; no data is returned to the caller.
                return Json("");

            }
            catch (Exception)
            {
                // Exceptions reach the caller unchanged. Changes already committed by earlier
                // SaveChanges calls in this request are not rolled back, since each step commits
                // on its own.
                throw;
            }
        }
    }
}
