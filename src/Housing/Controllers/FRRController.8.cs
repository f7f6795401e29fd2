/*
 * Records farrowing results for one housing unit on one date and keeps that unit's daily count
 * rows in line with them. A single POST action first reverts farrowing records the client dropped.
 * Reverting undoes each record's effect on the unit's count rows (GND "C", "B" and "P") and on the
 * sow's status in the master breeder table. The action then upserts the posted count rows and
 * farrowing records. Two data contexts, hsg_db and mas_db, are written in turn, each with its own
 * SaveChanges calls, so earlier saves stay stored if a later step throws.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        /// <summary>
        /// Each list is filled by MVC model binding on its parameter name; a null list skips its
        /// block. AVY_BRDR_FRRW_DEL only supplies the site, house and date whose stored records are
        /// compared with the posted list. The steps always run in this order: reversal, then "B"
        /// rows, "C" rows, farrowing records and "P" rows. Reversal adjusts counts by deltas, while
        /// the later blocks overwrite counts with posted values, so posted totals win for any row
        /// the client resends.
        /// </summary>
        [HttpPost]
        public ActionResult HSGFRRDT01_FRRW_INSERT(List<TXN_HSG_FRRW> TXN_HSG_FRRW, List<AVY_BRDR_FRRW> AVY_BRDR_FRRW, List<TXN_HSG_FRRW> TXN_HSG_FRRW_REDUCE, AVY_BRDR_FRRW AVY_BRDR_FRRW_DEL, List<TXN_HSG_FRRW> TXN_HSG_FRRW_CHILD)
        {
            try
            {
                // When both a posted list and a delete key arrive, only stored records for that
                // key whose breeder is missing from the posted list are reverted. Records still in
                // the list are kept and updated further down.
                if (AVY_BRDR_FRRW != null && AVY_BRDR_FRRW_DEL != null)
                {
                    var avy_brdr_frrw_obj = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == AVY_BRDR_FRRW_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_FRRW_DEL.HSG_ID && s.FRRW_DT == AVY_BRDR_FRRW_DEL.FRRW_DT).ToList();
                    // The stored records are materialized first, so matching against the posted
                    // list by BRDR_FML_ID runs in memory. Example: stored breeders 11, 12 and 13
                    // with 11 and 13 posted leave only 12 to revert.
                    var avy_brdr_frrw_obj_result = avy_brdr_frrw_obj.Where(a => !AVY_BRDR_FRRW.Any(s => s.BRDR_FML_ID == a.BRDR_FML_ID)).ToList();

                    if (avy_brdr_frrw_obj_result.Count() > 0)
                    {
                        foreach (var item in avy_brdr_frrw_obj_result)
                        {
                            // The "C" row holds the unit's piglet totals for the day. The reverted
                            // litter's PIGLT_NET comes off both BRN_NET_QTY and NET_QTY: 40 and 40
                            // with PIGLT_NET 10 become 30 and 30. If no such row exists, this step
                            // is skipped.
                            var frrw_result_b = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND=="C" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            if (frrw_result_b != null)
                            {
                                frrw_result_b.BRN_NET_QTY = frrw_result_b.BRN_NET_QTY - item.PIGLT_NET;
                                frrw_result_b.NET_QTY = frrw_result_b.NET_QTY - item.PIGLT_NET;
                                hsg_db.Entry(frrw_result_b).State = EntityState.Modified;
                            }

                            var frrw_result_b1 = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "B" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            // One farrowing leaves the "B" row: FRRW_QTY and NET_QTY each drop by
                            // one. This row and the "P" row below are used without a null check,
                            // so both are expected to exist for every reverted record.
                            frrw_result_b1.FRRW_QTY = frrw_result_b1.FRRW_QTY - 1;
                            frrw_result_b1.NET_QTY = frrw_result_b1.NET_QTY - 1;
                            hsg_db.Entry(frrw_result_b1).State = EntityState.Modified;

                            var frrw_result_p = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "P" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            // On the "P" row FRRW_QTY drops by one while NET_QTY rises by one.
                            // Example: FRRW_QTY 3 and NET_QTY 5 become 2 and 6.
                            frrw_result_p.FRRW_QTY = frrw_result_p.FRRW_QTY - 1;
                            frrw_result_p.NET_QTY = frrw_result_p.NET_QTY + 1;
                            hsg_db.Entry(frrw_result_p).State = EntityState.Modified;

                            // The sow is pregnant again, as before the farrowing that is reverted.
                            var sow = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_FML_ID).FirstOrDefault();
                            if (sow != null)
                            {
                                sow.GND = "P";
                                mas_db.Entry(sow).State = EntityState.Modified;
                            }

                            // The removal is staged only after PIGLT_NET and BRDR_FML_ID were read
                            // above. Nothing reaches the database until the SaveChanges calls
                            // after the loop.
                            hsg_db.AVY_BRDR_FRRW.Remove(item);
                        }
                        // All reversals of this branch are committed together per context, housing
                        // changes before master changes.
                        hsg_db.SaveChanges();
                        mas_db.SaveChanges();
                    }
                }
                else if (AVY_BRDR_FRRW == null && AVY_BRDR_FRRW_DEL != null)
                {
                    var avy_brdr_frrw_obj = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == AVY_BRDR_FRRW_DEL.SITE_ID && s.HSG_ID == AVY_BRDR_FRRW_DEL.HSG_ID && s.FRRW_DT == AVY_BRDR_FRRW_DEL.FRRW_DT).ToList();

                    // With no stored records nothing is staged, and neither context is saved.
                    if (avy_brdr_frrw_obj.Count() > 0)
                    {
                        foreach (var item in avy_brdr_frrw_obj)
                        {
                            var frrw_result = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "C" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            if (frrw_result != null)
                            {
                                frrw_result.BRN_NET_QTY = frrw_result.BRN_NET_QTY - item.PIGLT_NET;
                                frrw_result.NET_QTY = frrw_result.NET_QTY - item.PIGLT_NET;
                                hsg_db.Entry(frrw_result).State = EntityState.Modified;
                            }

                            var frrw_result_b = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "B" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            frrw_result_b.FRRW_QTY = frrw_result_b.FRRW_QTY - 1;
                            frrw_result_b.NET_QTY = frrw_result_b.NET_QTY - 1;
                            hsg_db.Entry(frrw_result_b).State = EntityState.Modified;

                            var frrw_result_p = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "P" && s.TXN_DT == item.FRRW_DT).FirstOrDefault();
                            frrw_result_p.FRRW_QTY = frrw_result_p.FRRW_QTY - 1;
                            frrw_result_p.NET_QTY = frrw_result_p.NET_QTY + 1;

                            hsg_db.Entry(frrw_result_p).State = EntityState.Modified;

                            // The sow is pregnant again, as before the farrowing that is reverted.
                            var sow = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == item.BRDR_FML_ID).FirstOrDefault();
                            if (sow != null)
                            {
                                sow.GND = "P";
                                mas_db.Entry(sow).State = EntityState.Modified;
                            }

                            // The record is removed after the counts were adjusted from its own
                            // values.
                            hsg_db.AVY_BRDR_FRRW.Remove(item);
                        }
                        hsg_db.SaveChanges();
                        mas_db.SaveChanges();
                    }
                }
                // Posted "B" rows are upserted by site, house and transaction date. The GND on the
                // posted item is ignored, because both the lookup and a new row use "B".
                if (TXN_HSG_FRRW != null)
                {
                    foreach(var item in TXN_HSG_FRRW)
                    {
                        // Items with NET_QTY of zero or less are skipped entirely, so an existing
                        // row keeps its stored values instead of being zeroed.
                        if (item.NET_QTY > 0)
                        {
                            var hsg_frrw_obj = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "B" && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                            if (hsg_frrw_obj == null)
                            {
                                // A new row gets RCRD_DT once; the update path below leaves it as
                                // stored. User ids are fixed to 1 on both paths.
                                hsg_frrw_obj = new TXN_HSG_FRRW();
                                hsg_frrw_obj.USR_ID = 1;
                                hsg_frrw_obj.SITE_ID = item.SITE_ID;
                                hsg_frrw_obj.HSG_ID = item.HSG_ID;
                                hsg_frrw_obj.TXN_DT = item.TXN_DT;
                                hsg_frrw_obj.RCRD_DT = System.DateTime.Now;
                                hsg_frrw_obj.GND = "B";
                                hsg_frrw_obj.FRRW_QTY = item.FRRW_QTY;
                                hsg_frrw_obj.NET_QTY = item.NET_QTY;
                                hsg_frrw_obj.UDT_USR_ID = 1;
                                hsg_frrw_obj.UDT_DT = System.DateTime.Now;
                                hsg_db.Entry(hsg_frrw_obj).State = EntityState.Added;
                                // Each item is saved on its own, so items processed before a
                                // failing one stay stored.
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                hsg_frrw_obj.USR_ID = 1;
                                hsg_frrw_obj.SITE_ID = item.SITE_ID;
                                hsg_frrw_obj.HSG_ID = item.HSG_ID;
                                hsg_frrw_obj.TXN_DT = item.TXN_DT;
                                hsg_frrw_obj.FRRW_QTY = item.FRRW_QTY;
                                hsg_frrw_obj.NET_QTY = item.NET_QTY;
                                hsg_frrw_obj.UDT_USR_ID = 1;
                                hsg_frrw_obj.UDT_DT = System.DateTime.Now;
                                hsg_db.Entry(hsg_frrw_obj).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }
                // Same upsert for "C" rows under the same NET_QTY > 0 rule. These rows carry
                // BRN_NET_QTY and WN_QTY instead of FRRW_QTY.
                if (TXN_HSG_FRRW_CHILD != null)
                {
                    foreach (var item in TXN_HSG_FRRW_CHILD)
                    {
                        if (item.NET_QTY > 0)
                        {
                            var hsg_frrw_obj = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "C" && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                            if (hsg_frrw_obj == null)
                            {
                                hsg_frrw_obj = new TXN_HSG_FRRW();
                                hsg_frrw_obj.USR_ID = 1;
                                hsg_frrw_obj.SITE_ID = item.SITE_ID;
                                hsg_frrw_obj.HSG_ID = item.HSG_ID;
                                hsg_frrw_obj.TXN_DT = item.TXN_DT;
                                hsg_frrw_obj.RCRD_DT = System.DateTime.Now;
                                hsg_frrw_obj.GND = "C";
                                hsg_frrw_obj.BRN_NET_QTY = item.BRN_NET_QTY;
                                hsg_frrw_obj.NET_QTY = item.NET_QTY;
                                hsg_frrw_obj.WN_QTY = item.WN_QTY;
                                hsg_frrw_obj.UDT_USR_ID = 1;
                                hsg_frrw_obj.UDT_DT = System.DateTime.Now;
                                hsg_db.Entry(hsg_frrw_obj).State = EntityState.Added;
                                hsg_db.SaveChanges();
                            }
                            else
                            {
                                hsg_frrw_obj.USR_ID = 1;
                                hsg_frrw_obj.SITE_ID = item.SITE_ID;
                                hsg_frrw_obj.HSG_ID = item.HSG_ID;
                                hsg_frrw_obj.TXN_DT = item.TXN_DT;
                                hsg_frrw_obj.BRN_NET_QTY = item.BRN_NET_QTY;
                                hsg_frrw_obj.NET_QTY = item.NET_QTY;
                                hsg_frrw_obj.WN_QTY = item.WN_QTY;
                                hsg_frrw_obj.UDT_USR_ID = 1;
                                hsg_frrw_obj.UDT_DT = System.DateTime.Now;
                                hsg_db.Entry(hsg_frrw_obj).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                            }
                        }
                    }
                }
                // Posted farrowing records are upserted by site, house, breeder and farrowing
                // date. If several rows match, FirstOrDefault takes the first one.
                if (AVY_BRDR_FRRW != null)
                {
                    foreach (var item in AVY_BRDR_FRRW)
                    {
                        var avy_brdr_frrw_obj = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.BRDR_FML_ID == item.BRDR_FML_ID && s.FRRW_DT == item.FRRW_DT).FirstOrDefault();

                        if (avy_brdr_frrw_obj == null)
                        {
                            avy_brdr_frrw_obj = new AVY_BRDR_FRRW();
                            avy_brdr_frrw_obj.USR_ID = 1;
                            avy_brdr_frrw_obj.SITE_ID = item.SITE_ID;
                            avy_brdr_frrw_obj.HSG_ID = item.HSG_ID;
                            avy_brdr_frrw_obj.RCRD_DT = System.DateTime.Now;
                            avy_brdr_frrw_obj.FRRW_DT = item.FRRW_DT;
                            avy_brdr_frrw_obj.BRDR_FML_ID = item.BRDR_FML_ID;
                            avy_brdr_frrw_obj.GGP_F = item.GGP_F;
                            avy_brdr_frrw_obj.PIGLT_BORN_TOT = item.PIGLT_BORN_TOT;
                            avy_brdr_frrw_obj.CAUS_1 = item.CAUS_1;
                            avy_brdr_frrw_obj.CAUS_1_QTY = item.CAUS_1_QTY;
                            avy_brdr_frrw_obj.CAUS_2 = item.CAUS_2;
                            avy_brdr_frrw_obj.CAUS_2_QTY = item.CAUS_2_QTY;
                            avy_brdr_frrw_obj.CAUS_3 = item.CAUS_3;
                            avy_brdr_frrw_obj.CAUS_3_QTY = item.CAUS_3_QTY;
                            avy_brdr_frrw_obj.ML_QTY = item.ML_QTY;
                            avy_brdr_frrw_obj.FML_QTY = item.FML_QTY;
                            avy_brdr_frrw_obj.PIGLT_TOT = item.PIGLT_TOT;
                            avy_brdr_frrw_obj.WGHT_TOT = item.WGHT_TOT;
                            avy_brdr_frrw_obj.WGHT_AV = item.WGHT_AV;
                            avy_brdr_frrw_obj.REM = item.REM;
                            // NO_OF_FRRW is set to 1 on create and update alike, so it does not
                            // accumulate across saves.
                            avy_brdr_frrw_obj.NO_OF_FRRW = 1;
                            // PIGLT_LOST is the sum of the three cause quantities, e.g. 1 + 0 + 2
                            // = 3.
                            avy_brdr_frrw_obj.PIGLT_LOST = item.CAUS_1_QTY+item.CAUS_2_QTY+ item.CAUS_3_QTY;
                            // PIGLT_NET is copied from PIGLT_TOT, not derived from PIGLT_LOST.
                            // This is the amount a later reversal subtracts from the "C" row.
                            avy_brdr_frrw_obj.PIGLT_NET = item.PIGLT_TOT;
                            avy_brdr_frrw_obj.DT_OF_WEAN = item.DT_OF_WEAN;

                            hsg_db.Entry(avy_brdr_frrw_obj).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // The update path refreshes RCRD_DT and overwrites every measured
                            // field. SITE_ID, HSG_ID, FRRW_DT and USR_ID stay as stored, and
                            // BRDR_FML_ID is rewritten with the value it was matched on.
                            avy_brdr_frrw_obj.RCRD_DT = System.DateTime.Now;
                            avy_brdr_frrw_obj.BRDR_FML_ID = item.BRDR_FML_ID;
                            avy_brdr_frrw_obj.GGP_F = item.GGP_F;
                            avy_brdr_frrw_obj.PIGLT_BORN_TOT = item.PIGLT_BORN_TOT;
                            avy_brdr_frrw_obj.CAUS_1 = item.CAUS_1;
                            avy_brdr_frrw_obj.CAUS_1_QTY = item.CAUS_1_QTY;
                            avy_brdr_frrw_obj.CAUS_2 = item.CAUS_2;
                            avy_brdr_frrw_obj.CAUS_2_QTY = item.CAUS_2_QTY;
                            avy_brdr_frrw_obj.CAUS_3 = item.CAUS_3;
                            avy_brdr_frrw_obj.CAUS_3_QTY = item.CAUS_3_QTY;
                            avy_brdr_frrw_obj.ML_QTY = item.ML_QTY;
                            avy_brdr_frrw_obj.FML_QTY = item.FML_QTY;
                            avy_brdr_frrw_obj.PIGLT_TOT = item.PIGLT_TOT;
                            avy_brdr_frrw_obj.WGHT_TOT = item.WGHT_TOT;
                            avy_brdr_frrw_obj.WGHT_AV = item.WGHT_AV;
                            avy_brdr_frrw_obj.REM = item.REM;
                            avy_brdr_frrw_obj.NO_OF_FRRW = 1;
                            avy_brdr_frrw_obj.PIGLT_LOST = item.CAUS_1_QTY + item.CAUS_2_QTY + item.CAUS_3_QTY;
                            avy_brdr_frrw_obj.PIGLT_NET = item.PIGLT_TOT;
                            avy_brdr_frrw_obj.DT_OF_WEAN = item.DT_OF_WEAN;
                            hsg_db.Entry(avy_brdr_frrw_obj).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                        // The breeder matched by BRDR_FML_ID in the master table gets GND "B", the
                        // state that the reversal above turns back to "P". This runs for every
                        // posted record, new or updated, and is saved per item; a breeder not
                        // found in the master table is left alone.
                        var boar_update_brdr_id = mas_db.MAS_BRDR_ALL.Where(s=>s.BRDR_ID==item.BRDR_FML_ID).FirstOrDefault();
                        if (boar_update_brdr_id != null)
                        {
                            boar_update_brdr_id.GND = "B";
                            mas_db.Entry(boar_update_brdr_id).State = EntityState.Modified;
                            mas_db.SaveChanges();
                        }
                    }
                }
                // Posted "P" rows are upserted without the NET_QTY filter, so zero values are
                // written too.
                if (TXN_HSG_FRRW_REDUCE != null)
                {
                    foreach (var item in TXN_HSG_FRRW_REDUCE)
                    {
                        var hsg_frrw_obj = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == item.SITE_ID && s.HSG_ID == item.HSG_ID && s.GND == "P" && s.TXN_DT == item.TXN_DT).FirstOrDefault();

                        if (hsg_frrw_obj != null)
                        {

                            // An existing "P" row takes the posted FRRW_QTY and NET_QTY as
                            // absolute values. Only the counts and the update stamp change.
                            hsg_frrw_obj.FRRW_QTY = item.FRRW_QTY;
                            hsg_frrw_obj.NET_QTY = item.NET_QTY;
                            hsg_frrw_obj.UDT_USR_ID = 1;
                            hsg_frrw_obj.UDT_DT = System.DateTime.Now;

                            hsg_db.Entry(hsg_frrw_obj).State = EntityState.Modified;
                            hsg_db.SaveChanges();
                        }
                        else
                        {
                            // A missing "P" row is created with the posted counts and the same
                            // fixed user ids.
                            hsg_frrw_obj = new TXN_HSG_FRRW();
                            hsg_frrw_obj.USR_ID = 1;
                            hsg_frrw_obj.SITE_ID = item.SITE_ID;
                            hsg_frrw_obj.HSG_ID = item.HSG_ID;
                            hsg_frrw_obj.TXN_DT = item.TXN_DT;
                            hsg_frrw_obj.RCRD_DT = System.DateTime.Now;
                            hsg_frrw_obj.GND = "P";
                            hsg_frrw_obj.FRRW_QTY = item.FRRW_QTY;
                            hsg_frrw_obj.NET_QTY = item.NET_QTY;
                            hsg_frrw_obj.UDT_USR_ID = 1;
                            hsg_frrw_obj.UDT_DT = System.DateTime.Now;
                            hsg_db.Entry(hsg_frrw_obj).State = EntityState.Added;
                            hsg_db.SaveChanges();
                        }


                    }
                }


                // On success the client receives an empty JSON string, with no counts or ids
                // returned.
                return Json("");
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its stack trace, so failures reach
                // MVC's normal error handling. Saves already made by earlier steps are not undone.
                throw;
            }
        }
    }
}
