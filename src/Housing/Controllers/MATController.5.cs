/*
 * Records moves of boarders from one house to another at a site, and keeps the per-house, per-GND
 * daily counters in TXN_HSG_MATE in step with them. The single POST action first undoes moves that
 * BRDR_MVMT_DEL's origin house and date no longer hold: it restores each origin row, deletes the
 * destination row and takes back the counter changes. It then writes each submitted move as an
 * origin row with ACTV_ST 2, sets the boarder's earlier origin row to ACTV_ST 1 and adds a
 * destination row with ACTV_ST 0. Last, it upserts the reduce and increase counter rows with the
 * quantities the client sent. Move rows live in tfr_db, master data in mas_db and counters in
 * hsg_db, and each is saved by its own SaveChanges call; the method opens no transaction across
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WelnoMex.Areas.Transfer.Models;
using WelnoMex.Models;
using WelnoMex.App_Start;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Transfer.Controllers;
using WelnoMex.Areas.Master.Models;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {
        // ############ 倉更作業 ##################
        [HttpPost]
        public ActionResult HSGMATDT01_MVMT_INSERT(List<BRDR_MVMT> BRDR_MVMT, List<TXN_HSG_MATE> TXN_HSG_MATE_INCREASE, List<TXN_HSG_MATE> TXN_HSG_MATE_REDUCE, BRDR_MVMT BRDR_MVMT_DEL)
        {
            // BRDR_MVMT_DEL names the origin house and date being edited. BRDR_MVMT lists the
            // moves to keep for it, and null means none are kept. The two TXN_HSG_MATE lists carry
            // counter totals already worked out by the caller.
            try
            {
                // The revert branches run only when the origin house already has a move set for
                // this date with ACTV_ST 2; otherwise there is no destination side to undo.
                BRDR_MVMT ORIGIN_BRDR_MVMT = BRDR_MVMT_DEL == null ? null : tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && s.HSG_ID == BRDR_MVMT_DEL.HSG_ID && s.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();
                // 處理ORIGIN戶刪除，DEST戶不刪除時的回復
                if (BRDR_MVMT != null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    // Collects the destination-side rows (ACTV_ST 0, same date) whose boarder has
                    // a matching origin row from BRDR_MVMT_DEL's house pointing at that
                    // destination house, so each result is one half of an existing move.
                    var BeforeList = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && tfr_db.BRDR_MVMT.Any(o => o.SITE_ID == s.SITE_ID && o.HSG_ID == BRDR_MVMT_DEL.HSG_ID && o.DEST_HSG_ID == s.HSG_ID && o.BRDR_ID == s.BRDR_ID && o.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && o.ACTV_ST == 2) && s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT && s.ACTV_ST == 0).ToList();
                    // Keeps only moves missing from the new submission: if boarders A, B and C
                    // were moved and the client now sends A and C, only B's destination row is
                    // reverted.
                    var RevertList = BeforeList.Where(a => !BRDR_MVMT.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();
                    if (RevertList.Count() > 0)
                    {
                        foreach (var item in RevertList)
                        {
                            if (TXN_HSG_MATE_REDUCE != null && mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault().GND != TXN_HSG_MATE_REDUCE[0].GND) continue; // the dialog holds one GND's moves
                            // BeforeList here holds only ACTV_ST 0 rows, so in this branch every
                            // item takes the counter-revert path.
                            if (item.ACTV_ST == 0)
                            {
                                // Finds the origin half of the move by following the destination
                                // row back: same boarder, destination house equal to the item's
                                // house, and destination date equal to its move date.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.DEST_HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.DEST_HSG_DT == item.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                var Sets = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Sets != null)
                                {
                                    // Takes the arrival back from the destination house on the
                                    // move date, for example RCV_QTY 3 and NET_QTY 10 become 2 and
                                    // 9.
                                    Sets.RCV_QTY = Sets.RCV_QTY - 1;
                                    Sets.NET_QTY = Sets.NET_QTY - 1;
                                    hsg_db.Entry(Sets).State = EntityState.Modified;
                                }
                                var Dels = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Dels != null)
                                {
                                    // Takes the transfer back from the origin house, so its
                                    // TFR_QTY drops by one and its net count rises by one, for
                                    // example TFR_QTY 2 and NET_QTY 8 become 1 and 9.
                                    Dels.TFR_QTY = Dels.TFR_QTY - 1;
                                    Dels.NET_QTY = Dels.NET_QTY + 1;
                                    hsg_db.Entry(Dels).State = EntityState.Modified;
                                }
                                // Every later daily row of the destination house also carried the
                                // arrival in its net count, so each one drops by one. Later rows
                                // of the origin house are not adjusted here.
                                foreach (var Forwards in hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT).ToList())
                                {
                                    Forwards.NET_QTY = Forwards.NET_QTY - 1;
                                    hsg_db.Entry(Forwards).State = EntityState.Modified;
                                }
                                // Returning the origin row to ACTV_ST 0 with no destination lets
                                // the write step below match it again by its ACTV_ST 0 or 2
                                // filter.
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;
                                tfr_db.Entry(REVERT_BRDR_MVMT).State = EntityState.Modified;
                            }
                            // The destination row is deleted once its origin half has been reset.
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        // Both contexts are saved only after the whole loop, counters first and
                        // then move rows.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                else if (BRDR_MVMT == null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    // With no moves kept, rows for the next day are swept as well, for example
                    // MVMT_DT D gives forward_dt D+1.
                    DateTime forward_dt = BRDR_MVMT_DEL.MVMT_DT.AddDays(1);
                    // Unlike the first branch, this also takes rows with ACTV_ST 1 and rows dated
                    // one day later, as long as a matching origin move exists for this house and
                    // date.
                    var BeforeList = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID && tfr_db.BRDR_MVMT.Any(o => o.SITE_ID == s.SITE_ID && o.HSG_ID == BRDR_MVMT_DEL.HSG_ID && o.DEST_HSG_ID == s.HSG_ID && o.BRDR_ID == s.BRDR_ID && o.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && o.ACTV_ST == 2) && (s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT || s.MVMT_DT == forward_dt) && (s.ACTV_ST == 0 || s.ACTV_ST == 1)).ToList();
                    if (BeforeList.Count() > 0)
                    {
                        foreach (var item in BeforeList)
                        {
                            if (TXN_HSG_MATE_REDUCE != null && mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault().GND != TXN_HSG_MATE_REDUCE[0].GND) continue; // the dialog holds one GND's moves
                            // Rows with ACTV_ST 1 skip the counter revert and are only removed.
                            if (item.ACTV_ST == 0)
                            {
                                // The origin half is found from ORIGIN_BRDR_MVMT's house and move
                                // date rather than from the item, so only moves made on that
                                // origin row's date are restored.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == ORIGIN_BRDR_MVMT.SITE_ID && s.HSG_ID == ORIGIN_BRDR_MVMT.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == ORIGIN_BRDR_MVMT.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                var Sets = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Sets != null)
                                {
                                    Sets.RCV_QTY = Sets.RCV_QTY - 1;
                                    Sets.NET_QTY = Sets.NET_QTY - 1;
                                    hsg_db.Entry(Sets).State = EntityState.Modified;
                                }
                                var Dels = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Dels != null)
                                {
                                    Dels.TFR_QTY = Dels.TFR_QTY - 1;
                                    Dels.NET_QTY = Dels.NET_QTY + 1;
                                    hsg_db.Entry(Dels).State = EntityState.Modified;
                                }
                                // As in the first branch, only the destination house's later net
                                // counts are reduced.
                                foreach (var Forwards in hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT).ToList())
                                {
                                    Forwards.NET_QTY = Forwards.NET_QTY - 1;
                                    hsg_db.Entry(Forwards).State = EntityState.Modified;
                                }
                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;
                                tfr_db.Entry(REVERT_BRDR_MVMT).State = EntityState.Modified;
                            }
                            // Every item not skipped by the GND check is deleted, whether or not
                            // it was reverted.
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                // The write step runs after either revert, so boarders kept in the submission end
                // up with their origin and destination rows present again.
                if (BRDR_MVMT != null)
                {
                    foreach (var field in BRDR_MVMT)
                    {
                        // 調更後個案
                        BRDR_MVMT item = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.BRDR_ID == field.BRDR_ID && s.MVMT_DT == field.MVMT_DT && (s.ACTV_ST == 0 || s.ACTV_ST == 2)).FirstOrDefault();
                        if (item != null)
                        {
                            item.BRDR_ID = field.BRDR_ID;
                            item.SITE_ID = field.SITE_ID;
                            item.HSG_ID = field.HSG_ID;
                            item.ACTV_ST = 2;
                            item.DEST_HSG_ID = field.DEST_HSG_ID;
                            // The destination date is set equal to the move date, and the revert
                            // queries rely on this when they compare DEST_HSG_DT with MVMT_DT.
                            item.DEST_HSG_DT = field.MVMT_DT;
                            item.UDT_USR_ID = 1;
                            item.UDT_DT = DateTime.Now;
                            tfr_db.Entry(item).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            BRDR_MVMT BRDR_MVMT_ADD = new BRDR_MVMT();
                            // A new origin row takes BRDR_TP from the boarder master record; the
                            // submitted field supplies everything else.
                            var Getwu = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();
                            BRDR_MVMT_ADD.DOC_CODE = field.DOC_CODE;
                            BRDR_MVMT_ADD.BRDR_ID = field.BRDR_ID;
                            BRDR_MVMT_ADD.BRDR_TP = Getwu.BRDR_TP;
                            BRDR_MVMT_ADD.SITE_ID = field.SITE_ID;
                            BRDR_MVMT_ADD.HSG_ID = field.HSG_ID;
                            BRDR_MVMT_ADD.NEW_ARRV_DT = field.NEW_ARRV_DT;
                            BRDR_MVMT_ADD.MVMT_DT = field.MVMT_DT;
                            BRDR_MVMT_ADD.DEST_HSG_ID = field.DEST_HSG_ID;
                            BRDR_MVMT_ADD.DEST_HSG_DT = field.MVMT_DT;
                            BRDR_MVMT_ADD.ACTV_ST = 2;
                            BRDR_MVMT_ADD.CRT_USR_ID = 1;
                            BRDR_MVMT_ADD.CRT_DT = DateTime.Now;
                            tfr_db.Entry(BRDR_MVMT_ADD).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }

                        // For a move on D, the search looks at rows dated D-1 or earlier and picks
                        // the latest one.
                        DateTime previous_dt = field.MVMT_DT.AddDays(-1);
                        // 調更前個案
                        BRDR_MVMT previous = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.BRDR_ID == field.BRDR_ID && s.MVMT_DT <= previous_dt && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.ACTV_ST == 0).OrderByDescending(s => s.MVMT_DT).FirstOrDefault();
                        // Only an ACTV_ST 0 row with the same NEW_ARRV_DT is closed to ACTV_ST 1,
                        // so at most one earlier stay per boarder changes on each save.
                        if (previous != null)
                        {
                            previous.ACTV_ST = 1;
                            previous.UDT_USR_ID = 1;
                            previous.UDT_DT = DateTime.Now;
                            tfr_db.Entry(previous).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }

                        // Looks for an existing destination row for the same boarder, arrival date
                        // and move date, so that submitting the same move again adds no second
                        // one.
                        BRDR_MVMT dest_chk = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.DEST_HSG_ID && s.BRDR_ID == field.BRDR_ID && s.NEW_ARRV_DT == field.NEW_ARRV_DT && s.MVMT_DT == field.MVMT_DT && s.MVMT_TP == 0).FirstOrDefault();
                        if (dest_chk == null)
                        {
                            BRDR_MVMT BRDR_MVMT_ADD = new BRDR_MVMT();
                            var Getwu = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == field.BRDR_ID).FirstOrDefault();
                            BRDR_MVMT_ADD.DOC_CODE = field.DOC_CODE;
                            BRDR_MVMT_ADD.BRDR_ID = field.BRDR_ID;
                            BRDR_MVMT_ADD.BRDR_TP = Getwu.BRDR_TP;
                            BRDR_MVMT_ADD.SITE_ID = field.SITE_ID;
                            BRDR_MVMT_ADD.HSG_ID = field.DEST_HSG_ID;
                            BRDR_MVMT_ADD.NEW_ARRV_DT = field.NEW_ARRV_DT;
                            BRDR_MVMT_ADD.MVMT_DT = field.MVMT_DT;
                            // The destination row starts at ACTV_ST 0, which is what BeforeList
                            // matches on the next edit of this origin date.
                            BRDR_MVMT_ADD.ACTV_ST = 0;
                            BRDR_MVMT_ADD.CRT_USR_ID = 1;
                            BRDR_MVMT_ADD.CRT_DT = DateTime.Now;
                            tfr_db.Entry(BRDR_MVMT_ADD).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                    }
                }

                // These upserts run after the revert has saved its adjustments, so any row
                // matching a submitted key ends up with the client's totals rather than the
                // incremented values.
                if (TXN_HSG_MATE_REDUCE != null)
                {
                    foreach (var field in TXN_HSG_MATE_REDUCE)
                    {
                        // A counter row is keyed by site, house, GND and transaction date.
                        TXN_HSG_MATE data = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == field.GND && s.TXN_DT == field.TXN_DT).FirstOrDefault();
                        if (data == null)
                        {
                            TXN_HSG_MATE TXN_HSG_MATE = new TXN_HSG_MATE();
                            TXN_HSG_MATE.USR_ID = 1;
                            TXN_HSG_MATE.SITE_ID = field.SITE_ID;
                            TXN_HSG_MATE.HSG_ID = field.HSG_ID;
                            TXN_HSG_MATE.TXN_DT = field.TXN_DT;
                            TXN_HSG_MATE.RCRD_DT = DateTime.Now;
                            TXN_HSG_MATE.GND = field.GND;
                            TXN_HSG_MATE.TFR_QTY = field.TFR_QTY;
                            TXN_HSG_MATE.NET_QTY = field.NET_QTY;
                            hsg_db.Entry(TXN_HSG_MATE).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // TFR_QTY and NET_QTY are overwritten with absolute values, not added
                            // to, and RCV_QTY is left as it is.
                            data.TFR_QTY = field.TFR_QTY;
                            data.NET_QTY = field.NET_QTY;
                            data.UDT_USR_ID = 1;
                            data.UDT_DT = DateTime.Now;
                            hsg_db.Entry(data).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }

                if (TXN_HSG_MATE_INCREASE != null)
                {
                    foreach (var field in TXN_HSG_MATE_INCREASE)
                    {
                        // Uses the same key as the reduce loop, so a key present in both lists
                        // gets TFR_QTY from one and RCV_QTY from the other, and NET_QTY from
                        // whichever list is applied last, which is this one.
                        TXN_HSG_MATE data = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == field.SITE_ID && s.HSG_ID == field.HSG_ID && s.GND == field.GND && s.TXN_DT == field.TXN_DT).FirstOrDefault();
                        if (data == null)
                        {
                            TXN_HSG_MATE TXN_HSG_MATE = new TXN_HSG_MATE();
                            TXN_HSG_MATE.USR_ID = 1;
                            TXN_HSG_MATE.SITE_ID = field.SITE_ID;
                            TXN_HSG_MATE.HSG_ID = field.HSG_ID;
                            TXN_HSG_MATE.TXN_DT = field.TXN_DT;
                            TXN_HSG_MATE.RCRD_DT = DateTime.Now;
                            TXN_HSG_MATE.GND = field.GND;
                            TXN_HSG_MATE.RCV_QTY = field.RCV_QTY;
                            TXN_HSG_MATE.NET_QTY = field.NET_QTY;
                            TXN_HSG_MATE.UDT_USR_ID = 1;
                            TXN_HSG_MATE.UDT_DT = DateTime.Now;
                            hsg_db.Entry(TXN_HSG_MATE).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            data.USR_ID = 1;
                            // These key columns are set to the same values the row was found by,
                            // so they do not change.
                            data.SITE_ID = field.SITE_ID;
                            data.HSG_ID = field.HSG_ID;
                            data.TXN_DT = field.TXN_DT;
                            data.RCV_QTY = field.RCV_QTY;
                            data.NET_QTY = field.NET_QTY;
                            data.UDT_USR_ID = 1;
                            data.UDT_DT = DateTime.Now;
                            hsg_db.Entry(data).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }
                // The client receives an empty JSON string and no result data.
                return Json("");
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace. Rows already saved by the per-item
                // SaveChanges calls stay in place when a later step fails.
                throw;
            }
        }
    }
}
