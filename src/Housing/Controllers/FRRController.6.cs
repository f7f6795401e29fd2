/*
 * Saves the moves of BRDR_ID entries out of one HSG_ID on one date and keeps the TXN_HSG_FRRW day
 * totals in step. Each posted move becomes a pair of BRDR_MVMT rows. The source row has ACTV_ST 2
 * and DEST_HSG_ID and DEST_HSG_DT set. The destination row has ACTV_ST 0. Before the new set is
 * written, moves already saved from the same house and date but missing from the post are undone:
 * destination rows are deleted, source rows go back to ACTV_ST 0 and ledger counts move back by
 * one. The posted REDUCE and INCREASE totals are then written over ledger rows with the same key,
 * using the tfr_db, hsg_db and mas_db contexts, each saved separately.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using Microsoft.Reporting.WebForms;
using System.Data.Entity;
using System.Data.SqlClient;
using WelnoMex.App_Start;
using WelnoMex.Areas.Transfer.Models;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        /// <summary>
        /// BRDR_MVMT_DEL is not a row to delete. It supplies the SITE_ID, HSG_ID and MVMT_DT whose
        /// earlier moves are compared with the posted list BRDR_MVMT, which may be null when every
        /// move was removed.
        /// </summary>
        [HttpPost]
        public ActionResult HSGFRRDT01_MVMT_INSERT(List<BRDR_MVMT> BRDR_MVMT, List<TXN_HSG_FRRW> TXN_HSG_FRRW_INCREASE, List<TXN_HSG_FRRW> TXN_HSG_FRRW_REDUCE, BRDR_MVMT BRDR_MVMT_DEL)
        {
            try
            {
                // Undoing only runs when the house already has an ACTV_ST 2 row whose DEST_HSG_DT
                // equals this date. On the first save for a date, ORIGIN_BRDR_MVMT is null and
                // both revert branches are skipped.
                var ORIGIN_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID
                        && s.HSG_ID == BRDR_MVMT_DEL.HSG_ID
                        && s.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();
                if (BRDR_MVMT != null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    // Finds destination rows: ACTV_ST 0 rows on this date whose HSG_ID and BRDR_ID
                    // match some ACTV_ST 2 row leaving the DEL house on the same date.
                    var find_for_revert = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID
                        && tfr_db.BRDR_MVMT.Any(o => o.SITE_ID == s.SITE_ID && o.HSG_ID == BRDR_MVMT_DEL.HSG_ID && o.DEST_HSG_ID == s.HSG_ID && o.BRDR_ID == s.BRDR_ID && o.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && o.ACTV_ST == 2) && s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT && s.ACTV_ST == 0).ToList();

                    // Example: saved moves exist for BRDR_ID 5 and 8, but the post lists only 8.
                    // Here only 5's destination row is undone, and 8 is rewritten further down.
                    var find_diff_for_revert = find_for_revert.Where(a => !BRDR_MVMT.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();


                    if (find_diff_for_revert.Count() > 0)
                    {
                        foreach (var item in find_diff_for_revert)
                        {
                            // REDUCE_ROW[0] is only read when REDUCE is non-null, so without a
                            // REDUCE list no GND filter applies.
                            if (TXN_HSG_FRRW_REDUCE != null && mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault().GND != TXN_HSG_FRRW_REDUCE[0].GND) continue; // the dialog holds one GND's moves
                            // The query above only returns ACTV_ST 0 rows, so this check holds for
                            // every item here.
                            if (item.ACTV_ST == 0) //this row find and revert to default
                            {
                                // The item is the destination row, so its source is found by
                                // matching the item's HSG_ID against DEST_HSG_ID.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                        && s.DEST_HSG_ID == item.HSG_ID
                        && s.BRDR_ID == item.BRDR_ID && s.DEST_HSG_DT == item.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();

                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                // Example: destination day row RCV_QTY 2, NET_QTY 5 becomes
                                // RCV_QTY 1, NET_QTY 4, taking back the one arrival this move
                                // added.
                                var Ex_NEXT = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_NEXT != null)
                                {
                                    // A null quantity stays null instead of becoming -1.
                                    Ex_NEXT.RCV_QTY = Ex_NEXT.RCV_QTY == null ? Ex_NEXT.RCV_QTY : Ex_NEXT.RCV_QTY - 1;
                                    Ex_NEXT.NET_QTY = Ex_NEXT.NET_QTY == null ? Ex_NEXT.NET_QTY : Ex_NEXT.NET_QTY - 1;
                                    hsg_db.Entry(Ex_NEXT).State = EntityState.Modified;
                                }

                                // The source house's row for the same day gets the opposite
                                // change. For example, TFR_QTY 3 and NET_QTY 7 become 2 and 8.
                                var Ex_TFR = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_TFR != null)
                                {
                                    Ex_TFR.TFR_QTY = Ex_TFR.TFR_QTY == null ? Ex_TFR.TFR_QTY : Ex_TFR.TFR_QTY - 1;
                                    Ex_TFR.NET_QTY = Ex_TFR.NET_QTY == null ? Ex_TFR.NET_QTY : Ex_TFR.NET_QTY + 1;
                                    hsg_db.Entry(Ex_TFR).State = EntityState.Modified;
                                }


                                // Only one destination ledger row dated after the move, the first
                                // one returned, loses one from NET_QTY.
                                var Ex_REVERT = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_REVERT != null)
                                {
                                    Ex_REVERT.NET_QTY = Ex_REVERT.NET_QTY == null ? Ex_REVERT.NET_QTY : Ex_REVERT.NET_QTY - 1;
                                    hsg_db.Entry(Ex_REVERT).State = EntityState.Modified;
                                }


                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;


                                tfr_db.Entry(REVERT_BRDR_MVMT).State = EntityState.Modified;
                            }
                            // The destination row is deleted even when the GND lookups above find
                            // no ledger rows.
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        // Both saves happen only when at least one row was undone. The ledger
                        // context commits before the movement context.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                else if (BRDR_MVMT == null && BRDR_MVMT_DEL != null && ORIGIN_BRDR_MVMT != null)
                {
                    // With no posted moves, every move out of the house on this date is undone.
                    // Rows dated the following day are also matched.
                    DateTime forward_dt = BRDR_MVMT_DEL.MVMT_DT.AddDays(1);
                    // Unlike the first branch, this also matches ACTV_ST 1 rows and rows dated
                    // forward_dt.
                    var find_for_revert = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == BRDR_MVMT_DEL.SITE_ID
                        && tfr_db.BRDR_MVMT.Any(o => o.SITE_ID == s.SITE_ID && o.HSG_ID == BRDR_MVMT_DEL.HSG_ID && o.DEST_HSG_ID == s.HSG_ID && o.BRDR_ID == s.BRDR_ID && o.DEST_HSG_DT == BRDR_MVMT_DEL.MVMT_DT && o.ACTV_ST == 2)
                        && ((s.MVMT_DT == BRDR_MVMT_DEL.MVMT_DT) || (s.MVMT_DT == forward_dt)) && (s.ACTV_ST == 0 || s.ACTV_ST == 1)).ToList();

                    if (find_for_revert.Count() > 0)
                    {
                        foreach (var item in find_for_revert)
                        {
                            if (TXN_HSG_FRRW_REDUCE != null && mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault().GND != TXN_HSG_FRRW_REDUCE[0].GND) continue; // the dialog holds one GND's moves
                            // Only ACTV_ST 0 rows get ledger and source rollback. ACTV_ST 1 rows
                            // are just deleted below.
                            if (item.ACTV_ST == 0) //this row find and revert to default
                            {
                                // The source row is located through ORIGIN_BRDR_MVMT's house and
                                // MVMT_DT plus the item's BRDR_ID, not through the item's own
                                // HSG_ID.
                                var REVERT_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == ORIGIN_BRDR_MVMT.SITE_ID
                        && s.HSG_ID == ORIGIN_BRDR_MVMT.HSG_ID
                        && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == ORIGIN_BRDR_MVMT.MVMT_DT && s.ACTV_ST == 2).FirstOrDefault();

                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == REVERT_BRDR_MVMT.BRDR_ID).FirstOrDefault();
                                var Ex_NEXT = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_NEXT != null)
                                {
                                    Ex_NEXT.RCV_QTY = Ex_NEXT.RCV_QTY == null ? Ex_NEXT.RCV_QTY : Ex_NEXT.RCV_QTY - 1;
                                    Ex_NEXT.NET_QTY = Ex_NEXT.NET_QTY == null ? Ex_NEXT.NET_QTY : Ex_NEXT.NET_QTY - 1;
                                    hsg_db.Entry(Ex_NEXT).State = EntityState.Modified;
                                }

                                var Ex_TFR = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.HSG_ID && s.GND == GND.GND && s.TXN_DT == REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_TFR != null)
                                {
                                    Ex_TFR.TFR_QTY = Ex_TFR.TFR_QTY == null ? Ex_TFR.TFR_QTY : Ex_TFR.TFR_QTY - 1;
                                    Ex_TFR.NET_QTY = Ex_TFR.NET_QTY == null ? Ex_TFR.NET_QTY : Ex_TFR.NET_QTY + 1;
                                    hsg_db.Entry(Ex_TFR).State = EntityState.Modified;
                                }


                                var Ex_REVERT = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == REVERT_BRDR_MVMT.SITE_ID && s.HSG_ID == REVERT_BRDR_MVMT.DEST_HSG_ID && s.GND == GND.GND && s.TXN_DT > REVERT_BRDR_MVMT.MVMT_DT).FirstOrDefault();
                                if (Ex_REVERT != null)
                                {
                                    Ex_REVERT.NET_QTY = Ex_REVERT.NET_QTY == null ? Ex_REVERT.NET_QTY : Ex_REVERT.NET_QTY - 1;
                                    hsg_db.Entry(Ex_REVERT).State = EntityState.Modified;
                                }


                                REVERT_BRDR_MVMT.ACTV_ST = 0;
                                REVERT_BRDR_MVMT.DEST_HSG_ID = null;
                                REVERT_BRDR_MVMT.DEST_HSG_DT = null;


                                tfr_db.Entry(REVERT_BRDR_MVMT).State = EntityState.Modified;
                            }
                            tfr_db.BRDR_MVMT.Remove(item);
                        }
                        // As in the first branch, ledger changes commit first, then the BRDR_MVMT
                        // changes.
                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }

                // For each posted move: write or update the source row, mark the latest earlier
                // ACTV_ST 0 row at the source as 1, then add a destination row if none exists.
                if (BRDR_MVMT != null)
                {
                    foreach (var item in BRDR_MVMT)
                    {


                        { //this row already move to otherwise

                            // Reusing a row with the same house, BRDR_ID and date, in ACTV_ST 0 or
                            // 2, makes reposting a move update it instead of adding a duplicate.
                            var EXIST_BRDR_MVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                    && s.HSG_ID == item.HSG_ID
                    && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.MVMT_DT && (s.ACTV_ST == 0 || s.ACTV_ST == 2)).FirstOrDefault();

                            if (EXIST_BRDR_MVMT != null)//exist row and move into somewhere
                            {
                                EXIST_BRDR_MVMT.BRDR_ID = item.BRDR_ID;
                                EXIST_BRDR_MVMT.SITE_ID = item.SITE_ID;
                                EXIST_BRDR_MVMT.HSG_ID = item.HSG_ID;
                                EXIST_BRDR_MVMT.ACTV_ST = 2;
                                EXIST_BRDR_MVMT.DEST_HSG_ID = item.DEST_HSG_ID;
                                EXIST_BRDR_MVMT.DEST_HSG_DT = item.MVMT_DT;
                                EXIST_BRDR_MVMT.UDT_USR_ID = 1;
                                EXIST_BRDR_MVMT.UDT_DT = DateTime.Now;
                                tfr_db.Entry(EXIST_BRDR_MVMT).State = EntityState.Modified;
                                tfr_db.SaveChanges();
                            }
                            else//not exist and just insert for a row
                            {

                                // A new source row copies BRDR_TP from MAS_BRDR_ALL. This lookup
                                // has to find the BRDR_ID, or reading GND.BRDR_TP throws.
                                BRDR_MVMT BRDR_MVMT_NIEW = new BRDR_MVMT();
                                var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                                BRDR_MVMT_NIEW.DOC_CODE = item.DOC_CODE;
                                BRDR_MVMT_NIEW.BRDR_ID = item.BRDR_ID;
                                BRDR_MVMT_NIEW.BRDR_TP = GND.BRDR_TP;
                                BRDR_MVMT_NIEW.SITE_ID = item.SITE_ID;
                                BRDR_MVMT_NIEW.HSG_ID = item.HSG_ID;
                                BRDR_MVMT_NIEW.NEW_ARRV_DT = item.NEW_ARRV_DT;
                                BRDR_MVMT_NIEW.MVMT_DT = item.MVMT_DT;
                                BRDR_MVMT_NIEW.DEST_HSG_ID = item.DEST_HSG_ID;
                                BRDR_MVMT_NIEW.DEST_HSG_DT = item.MVMT_DT;
                                BRDR_MVMT_NIEW.ACTV_ST = 2;
                                BRDR_MVMT_NIEW.CRT_USR_ID = 1;
                                BRDR_MVMT_NIEW.CRT_DT = DateTime.Now;
                                tfr_db.Entry(BRDR_MVMT_NIEW).State = EntityState.Added;
                                tfr_db.SaveChanges();

                            }

                            // Example: a move on the 10th gives previous_dt as the 9th. The latest
                            // ACTV_ST 0 row at the source on or before the 9th with the same
                            // NEW_ARRV_DT is set to ACTV_ST 1.
                            var previous_dt = item.MVMT_DT.AddDays(-1);
                            var Ex_MVMT_SRC = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                            && s.HSG_ID == item.HSG_ID
                            && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT <= previous_dt && s.NEW_ARRV_DT == item.NEW_ARRV_DT && s.ACTV_ST == 0).OrderByDescending(s => s.MVMT_DT).FirstOrDefault();

                            if (Ex_MVMT_SRC != null)
                            {
                                Ex_MVMT_SRC.ACTV_ST = 1;
                                Ex_MVMT_SRC.UDT_USR_ID = 1;
                                Ex_MVMT_SRC.UDT_DT = DateTime.Now;
                                tfr_db.Entry(Ex_MVMT_SRC).State = EntityState.Modified;
                                tfr_db.SaveChanges();
                            }


                        }




                        // Checks for a destination row with the same BRDR_ID, arrival date, move
                        // date and MVMT_TP 0 at DEST_HSG_ID.
                        var Ex_MVMT_DEST = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                            && s.HSG_ID == item.DEST_HSG_ID && s.BRDR_ID == item.BRDR_ID && s.NEW_ARRV_DT == item.NEW_ARRV_DT
                                && s.MVMT_DT == item.MVMT_DT
                            && s.MVMT_TP == 0).FirstOrDefault();
                        if (Ex_MVMT_DEST == null)//in a existing dt in destination already move in then we not need to insert it.
                        {

                            BRDR_MVMT BRDR_MVMT_NIEW = new BRDR_MVMT();
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            BRDR_MVMT_NIEW.DOC_CODE = item.DOC_CODE;
                            BRDR_MVMT_NIEW.BRDR_ID = item.BRDR_ID;
                            BRDR_MVMT_NIEW.BRDR_TP = GND.BRDR_TP;
                            BRDR_MVMT_NIEW.SITE_ID = item.SITE_ID;
                            BRDR_MVMT_NIEW.HSG_ID = item.DEST_HSG_ID;
                            BRDR_MVMT_NIEW.NEW_ARRV_DT = item.NEW_ARRV_DT;
                            BRDR_MVMT_NIEW.MVMT_DT = item.MVMT_DT;
                            BRDR_MVMT_NIEW.ACTV_ST = 0;
                            BRDR_MVMT_NIEW.CRT_USR_ID = 1;
                            BRDR_MVMT_NIEW.CRT_DT = DateTime.Now;
                            tfr_db.Entry(BRDR_MVMT_NIEW).State = EntityState.Added;
                            tfr_db.SaveChanges();

                        }


                    }
                }

                // REDUCE rows are upserted after the reverts. For a matching key, the posted
                // TFR_QTY and NET_QTY replace whatever the revert step left.
                if (TXN_HSG_FRRW_REDUCE != null)
                {
                    foreach (var item in TXN_HSG_FRRW_REDUCE)
                    {
                        // Ledger rows are keyed by SITE_ID, HSG_ID, GND and TXN_DT. Values are
                        // replaced, not added to.
                        var existItem = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                        if (existItem == null)
                        {
                            TXN_HSG_FRRW ADD = new TXN_HSG_FRRW();
                            ADD.USR_ID = 1;
                            ADD.SITE_ID = item.SITE_ID;
                            ADD.HSG_ID = item.HSG_ID;
                            ADD.TXN_DT = item.TXN_DT;
                            ADD.RCRD_DT = DateTime.Now;
                            ADD.GND = item.GND;
                            // A new REDUCE row sets only TFR_QTY and NET_QTY. RCV_QTY is left
                            // unset.
                            ADD.TFR_QTY = item.TFR_QTY;
                            ADD.NET_QTY = item.NET_QTY;
                            hsg_db.Entry(ADD).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            existItem.TFR_QTY = item.TFR_QTY;
                            existItem.NET_QTY = item.NET_QTY;
                            existItem.UDT_USR_ID = 1;
                            existItem.UDT_DT = DateTime.Now;
                            hsg_db.Entry(existItem).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }

                    }
                }



                // INCREASE runs last. If a key appears in both lists, its NET_QTY ends as the
                // INCREASE value.
                if (TXN_HSG_FRRW_INCREASE != null)
                {
                    foreach (var item in TXN_HSG_FRRW_INCREASE)
                    {
                        var existItem = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND && s.TXN_DT == item.TXN_DT).FirstOrDefault();
                        if (existItem == null)
                        {
                            TXN_HSG_FRRW ADD = new TXN_HSG_FRRW();
                            ADD.USR_ID = 1;
                            ADD.SITE_ID = item.SITE_ID;
                            ADD.HSG_ID = item.HSG_ID;
                            ADD.TXN_DT = item.TXN_DT;
                            ADD.RCRD_DT = DateTime.Now;
                            ADD.GND = item.GND;
                            // A new INCREASE row sets RCV_QTY and NET_QTY but not TFR_QTY.
                            ADD.RCV_QTY = item.RCV_QTY;
                            ADD.NET_QTY = item.NET_QTY;
                            ADD.UDT_USR_ID = 1;
                            ADD.UDT_DT = DateTime.Now;
                            hsg_db.Entry(ADD).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // The key fields are reassigned with the values they were just matched
                            // on, so only the quantities and audit fields change.
                            existItem.USR_ID = 1;
                            existItem.SITE_ID = item.SITE_ID;
                            existItem.HSG_ID = item.HSG_ID;
                            existItem.TXN_DT = item.TXN_DT;
                            existItem.RCV_QTY = item.RCV_QTY;
                            existItem.NET_QTY = item.NET_QTY;
                            existItem.UDT_USR_ID = 1;
                            existItem.UDT_DT = DateTime.Now;
                            hsg_db.Entry(existItem).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                    }
                }






                // The caller gets an empty JSON string on success, with no data about what was
                // written.
                return Json("");
            }
            catch (Exception ex)
            {
                // Each SaveChanges commits on its own. After an exception, rows saved earlier in
                // this call stay written, and the exception is rethrown unchanged.
                throw;
            }
        }
    }
}
