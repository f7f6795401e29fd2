/*
 * Handles a mating house's breeder-loss dialog. One action reads the house's resident breeders of
 * one GND on a loss date, with that day's loss rows, as JSON. The posted action first removes
 * stored loss rows for a site, house and date that the dialog no longer sends, reversing their
 * effect on the day's TXN_HSG_MATE totals and breeder movements. It then upserts daily NET_QTY
 * rows, carries active movement rows forward to the loss date, marks and records each submitted
 * loss, and finally overwrites the day's DIED_TOT, DSCRD_TOT and NET_QTY with the submitted
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using Microsoft.Reporting.WebForms;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class MATController : Controller
    {
        /// <summary>
        /// Opens the loss dialog of a mating house, as HSGFRRDT01_SELECT_BRDRLOST does for farrowing houses:
        /// the residents of that GND on LOST_DT with the breeders already lost that day, and the day's losses.
        /// UK_KEY is only echoed back on each loss row.
        /// </summary>
        public ActionResult HSGMATDT01_SELECT_BRDRLOST(string UK_KEY, string SITE_ID, string HSG_ID, DateTime LOST_DT, string GND)
        {
            // Residents are breeders of the requested GND whose view row has ACTV_ST 0 and a
            // movement date on or before LOST_DT, so arrivals after the loss date are excluded.
            var residents = hsg_db.V_HSGMATDT01_BRDR_LIST.Where(data => data.SITE_ID == SITE_ID && data.HSG_ID == HSG_ID
                                                                && data.MVMT_DT <= LOST_DT && data.GND == GND && data.ACTV_ST == 0)
                                                         .Select(data => new { BRDR_ID = data.BRDR_ID })
                                                         .ToList();

            // Only losses dated exactly LOST_DT are returned, filtered by the same site, house and
            // GND as the residents.
            var lost = hsg_db.V_HSGMATDT01_BRDR_LOST.Where(data => data.SITE_ID == SITE_ID && data.HSG_ID == HSG_ID
                                                           && data.LOST_DT == LOST_DT && data.GND == GND)
                                                    .Select(data => new
                                                    {
                                                        UK_KEY = UK_KEY,
                                                        BRDR_LOST_SK = data.BRDR_LOST_SK,
                                                        USR_ID = data.USR_ID,
                                                        SITE_ID = data.SITE_ID,
                                                        HSG_ID = data.HSG_ID,
                                                        GND = data.GND,
                                                        RCRD_DT = data.RCRD_DT,
                                                        LOST_DT = data.LOST_DT,
                                                        BRDR_ID = data.BRDR_ID,
                                                        LOST_TP = data.LOST_TP,
                                                        CAUS_1 = data.CAUS_1,
                                                        CAUS_2 = data.CAUS_2,
                                                        CAUS_3 = data.CAUS_3,
                                                    })
                                                    .ToList();

            // Union on these in-memory lists compares the anonymous BRDR_ID objects by value, so a
            // breeder present in both lists appears once; it adds lost breeders that the ACTV_ST 0
            // filter can leave out of residents.
            return Json(new
            {
                get_new_data = residents.Union(lost.Select(l => new { BRDR_ID = l.BRDR_ID })).ToList(),
                get_brdr_lost = lost
            }, JsonRequestBehavior.AllowGet);
        }

           /// <summary>
           /// Saves the loss dialog in four ordered steps: delete dropped losses, upsert
           /// TXN_HSG_MATE NET_QTY, apply BRDR_LOST, then overwrite totals from
           /// TXN_HSG_MATE_REDUCE. BRDR_LOST_DEL supplies only the site, house and loss date for
           /// the delete step; when it is null nothing is deleted.
           /// </summary>
           [HttpPost]
           public ActionResult HSGMATDT01_LOST_INSERT(List<TXN_HSG_MATE> TXN_HSG_MATE, List<BRDR_LOST> BRDR_LOST, List<TXN_HSG_MATE> TXN_HSG_MATE_REDUCE , BRDR_LOST BRDR_LOST_DEL)

        {
            try
            {

                ////////////////////////////////////////////ลบ /////////////////////////////////////////////
                if(BRDR_LOST  != null && BRDR_LOST_DEL != null) {

                    // Every stored loss of the site, house and date, whatever the breeder's GND.
                    var item_del = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID
                    && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT).ToList();

                    // A stored loss whose breeder is absent from the submitted list was removed in
                    // the dialog. For example, stored A, B, C with submitted A, C leaves only B to
                    // delete.
                    var LOST_DEL = item_del.Where(a => !BRDR_LOST.Any(s => s.BRDR_ID == a.BRDR_ID)).ToList();

                    if (LOST_DEL.Count() > 0)
                    {
                        foreach (var item in LOST_DEL)
                        {
                            // The breeder's GND is read from the master table because BRDR_LOST
                            // rows carry no GND, and it selects which day's TXN_HSG_MATE row to
                            // adjust.
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            if (TXN_HSG_MATE_REDUCE != null && GND.GND != TXN_HSG_MATE_REDUCE[0].GND) continue; // the dialog holds one GND's losses


                            // Undoing a death: with DIED_TOT 2 and NET_QTY 40, the row becomes
                            // DIED_TOT 1 and NET_QTY 41, returning the breeder to the head count.
                            if (item.LOST_TP == 0)
                            {
                                var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND
                                 && s.TXN_DT == item.LOST_DT).FirstOrDefault();




                                db.DIED_TOT = db.DIED_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;
                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }
                            else
                            {
                                // LOST_TP 1 reverses a discard the same way through DSCRD_TOT. Any
                                // other LOST_TP leaves the totals unchanged but still restores the
                                // movement and removes the loss.
                                if (item.LOST_TP == 1)
                                {
                                    var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND
                                         && s.TXN_DT == item.LOST_DT).FirstOrDefault();

                                    db.DSCRD_TOT = db.DSCRD_TOT - 1;
                                    db.NET_QTY = db.NET_QTY + 1;
                                    hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                                }

                            }

                            // Status 3 or 4 on the loss date is what the BRDR_LOST step below sets
                            // for a died or discarded breeder, so setting it back to 0 makes the
                            // breeder active again on that date.
                            var d_mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID
                            && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();

                            if (d_mvmt != null)
                            {
                                d_mvmt.ACTV_ST = 0;
                                tfr_db.Entry(d_mvmt).State = System.Data.Entity.EntityState.Modified;
                            }
                            // Both contexts are saved only after the loop, so these removals and
                            // count changes are written together, house totals before transfer
                            // data.
                            tfr_db.BRDR_LOST.Remove(item);
                        }

                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                else if (BRDR_LOST == null && BRDR_LOST_DEL != null)
                {

                    // With no submitted losses, every stored loss of that site, house and date is
                    // treated as removed, still subject to the GND check below.
                    var item_del = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == BRDR_LOST_DEL.SITE_ID
                    && s.HSG_ID == BRDR_LOST_DEL.HSG_ID && s.LOST_DT == BRDR_LOST_DEL.LOST_DT).ToList();
                   

                    if (item_del.Count() > 0)
                    {
                      
                        // Same reversal as in the branch above: adjust the GND's day totals by
                        // LOST_TP, reactivate the status 3 or 4 movement, and remove the loss row.
                        foreach (var item in item_del)
                        {
                            var GND = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_ID).FirstOrDefault();
                            if (TXN_HSG_MATE_REDUCE != null && GND.GND != TXN_HSG_MATE_REDUCE[0].GND) continue; // the dialog holds one GND's losses


                            if (item.LOST_TP == 0)
                            {

                                var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND
                           && s.TXN_DT == item.LOST_DT).FirstOrDefault();



                                db.DIED_TOT = db.DIED_TOT - 1;
                                db.NET_QTY = db.NET_QTY + 1;
                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            }
                            else
                            {
                                if (item.LOST_TP == 1)
                                {

                                    var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == GND.GND
                                  && s.TXN_DT == item.LOST_DT).FirstOrDefault();


                                    db.DSCRD_TOT = db.DSCRD_TOT - 1;
                                    db.NET_QTY = db.NET_QTY + 1;
                                    hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                                }

                            }

                            var d_mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID
                            && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && (s.ACTV_ST == 3 || s.ACTV_ST == 4)).FirstOrDefault();

                            if (d_mvmt != null)
                            {
                                d_mvmt.ACTV_ST = 0;
                                tfr_db.Entry(d_mvmt).State = System.Data.Entity.EntityState.Modified;
                            }

                            tfr_db.BRDR_LOST.Remove(item);
                        }

                        hsg_db.SaveChanges();
                        tfr_db.SaveChanges();
                    }
                }
                ////////////////////////////////////////////ลบ /////////////////////////////////////////////



                if (TXN_HSG_MATE != null)
                {
                    foreach (var item in TXN_HSG_MATE)
                    {
                        // Rows with NET_QTY zero or less are skipped, so they neither create a day
                        // row nor change an existing one.
                        if (item.NET_QTY > 0)
                        {

                            var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND
                            && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                            // A new day row starts with only NET_QTY set; DIED_TOT and DSCRD_TOT
                            // are left for the reduce step at the end.
                            if (db == null)
                            {
                                var dbd = new TXN_HSG_MATE();
                                dbd.USR_ID = 1;
                                dbd.SITE_ID = item.SITE_ID;
                                dbd.HSG_ID = item.HSG_ID;
                                dbd.TXN_DT = item.TXN_DT;
                                dbd.RCRD_DT = DateTime.Now;
                                dbd.GND = item.GND;
                                dbd.NET_QTY = item.NET_QTY;
                                dbd.UDT_USR_ID = 1;
                                dbd.UDT_DT = DateTime.Now;
                                hsg_db.Entry(dbd).State = System.Data.Entity.EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                // Only NET_QTY and the audit fields change here; the stored
                                // DIED_TOT and DSCRD_TOT are kept.
                                db.USR_ID = 1;
                                db.SITE_ID = item.SITE_ID;
                                db.HSG_ID = item.HSG_ID;
                                db.TXN_DT = item.TXN_DT;
                                db.NET_QTY = item.NET_QTY;
                                db.UDT_USR_ID = 1;
                                db.UDT_DT = DateTime.Now;
                                hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                                hsg_db.SaveChanges();
                            }

                        }
                    }

                }

                if (BRDR_LOST != null)
                {

                    foreach (var item in BRDR_LOST)
                    {


                        //previous_dt
                        var previous_dt = item.LOST_DT.AddDays(-1);

                        // All breeders active in the house up to the day before the loss, across
                        // every GND and not just this item's breeder.
                        var mvmt_max = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                                  && s.HSG_ID == item.HSG_ID && s.MVMT_DT <= previous_dt && s.ACTV_ST == 0 ).ToList();

                        if (mvmt_max != null)
                        {
                            foreach (var mVMT in mvmt_max)
                            {
                                // A breeder that already has an active row on the loss date needs
                                // no copy. This guard also makes later items in the same request
                                // skip breeders the first item already carried forward.
                                var mvmt = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == mVMT.SITE_ID && s.HSG_ID == mVMT.HSG_ID
                               && s.BRDR_ID == mVMT.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0).FirstOrDefault();


                                if (mvmt == null)
                                {


                                    // Copies the breeder's active movement to the loss date,
                                    // taking BRDR_TP from the master table, so each breeder active
                                    // before the loss date gets a row dated on that day.
                                    var d_mvmt = new BRDR_MVMT();

                                    var brdr_tp = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == mVMT.BRDR_ID).FirstOrDefault();

                                    d_mvmt.DOC_CODE = mVMT.DOC_CODE;
                                    d_mvmt.BRDR_ID = mVMT.BRDR_ID;
                                    d_mvmt.BRDR_TP = brdr_tp.BRDR_TP;
                                    d_mvmt.SITE_ID = mVMT.SITE_ID;
                                    d_mvmt.HSG_ID = mVMT.HSG_ID;
                                    d_mvmt.NEW_ARRV_DT = mVMT.NEW_ARRV_DT;
                                    d_mvmt.MVMT_DT = item.LOST_DT;
                                    d_mvmt.ACTV_ST = 0;
                                    d_mvmt.CRT_USR_ID = 1;
                                    d_mvmt.CRT_DT = DateTime.Now;
                                    tfr_db.Entry(d_mvmt).State = System.Data.Entity.EntityState.Added;


                                    // The earlier row being copied is set to ACTV_ST 1. For
                                    // example, breeder A active since day 10 with a loss on day 15
                                    // ends with the day-10 row at 1 and a new day-15 row at 0.
                                    var max_d = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == mVMT.SITE_ID && s.HSG_ID == mVMT.HSG_ID
                                    && s.BRDR_ID == mVMT.BRDR_ID && s.MVMT_DT == mVMT.MVMT_DT && s.ACTV_ST == 0).FirstOrDefault();

                                    max_d.ACTV_ST = 1;
                                    max_d.UDT_USR_ID = 1;
                                    max_d.UDT_DT = DateTime.Now;
                                    tfr_db.Entry(max_d).State = System.Data.Entity.EntityState.Modified;

                                    tfr_db.SaveChanges();
                                }

                            }



                        }

                        // The lost breeder's own active row on the loss date, usually the one just
                        // carried forward above. If none exists, no status changes but the loss is
                        // still stored.
                        var max_last = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == item.SITE_ID
                                  && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.MVMT_DT == item.LOST_DT && s.ACTV_ST == 0 ).FirstOrDefault();

                        if (max_last != null)
                        {
                            // LOST_TP 0 gives status 3 and every other value gives 4. These are
                            // the two statuses the delete step looks for when it restores a
                            // removed loss.
                            max_last.ACTV_ST = item.LOST_TP == 0 ? 3 : 4;
                            max_last.UDT_USR_ID = 1;
                            max_last.UDT_DT = DateTime.Now;
                            tfr_db.Entry(max_last).State = System.Data.Entity.EntityState.Modified;

                            tfr_db.SaveChanges();
                        }

                        // At most one loss per breeder, site, house and date is kept: an existing
                        // row is updated instead of adding a second.
                        var db = tfr_db.BRDR_LOST.Where(s => s.SITE_ID == item.SITE_ID
                        && s.HSG_ID == item.HSG_ID && s.BRDR_ID == item.BRDR_ID && s.LOST_DT == item.LOST_DT).FirstOrDefault();




                        if (db == null)
                        {
                            var dbd = new BRDR_LOST();
                            dbd.USR_ID = 1;
                            dbd.SITE_ID = item.SITE_ID;
                            dbd.HSG_ID = item.HSG_ID;
                            dbd.RCRD_DT = DateTime.Now;
                            dbd.LOST_DT = item.LOST_DT;
                            dbd.BRDR_ID = item.BRDR_ID;
                            dbd.LOST_TP = item.LOST_TP;
                            dbd.CAUS_1 = item.CAUS_1;
                            dbd.CAUS_2 = item.CAUS_2;
                            dbd.CAUS_3 = item.CAUS_3;
                            tfr_db.Entry(dbd).State = System.Data.Entity.EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {

                            // An update changes the loss type, causes and record time, but keeps
                            // the stored USR_ID.
                            db.RCRD_DT = DateTime.Now;
                            db.BRDR_ID = item.BRDR_ID;
                            db.LOST_TP = item.LOST_TP;
                            db.CAUS_1 = item.CAUS_1;
                            db.CAUS_2 = item.CAUS_2;
                            db.CAUS_3 = item.CAUS_3;
                            tfr_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }



                }

                // Runs last, so for a matching day row the submitted DIED_TOT, DSCRD_TOT and
                // NET_QTY replace the decrements from the delete step and the NET_QTY set earlier.
                if (TXN_HSG_MATE_REDUCE != null)
                {
                    foreach (var item in TXN_HSG_MATE_REDUCE)
                    {
                        var db = hsg_db.TXN_HSG_MATE.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == item.GND
                          && s.TXN_DT == item.TXN_DT).FirstOrDefault();


                        // A reduce item with no matching day row is ignored; this step never
                        // creates rows.
                        if (db != null)
                        {
                            db.DIED_TOT = item.DIED_TOT;
                            db.DSCRD_TOT = item.DSCRD_TOT;
                            db.NET_QTY = item.NET_QTY;
                            db.UDT_USR_ID = 1;
                            db.UDT_DT = DateTime.Now;
                            hsg_db.Entry(db).State = System.Data.Entity.EntityState.Modified;
                            hsg_db.SaveChanges();
                        }


                    }
                }


                // Success returns an empty JSON string; the client gets no saved data back.
                return Json("");





            }
            catch (Exception)
            {
                // The exception is rethrown with its stack intact. Changes already saved by
                // earlier SaveChanges calls stay committed.
                throw;
            }
        }






    }
}
