/*
 * Saves loss history for a site, house and date and checks whether loss entries may be added or
 * reverted. The POST action works in a fixed order. First it deletes stored history rows for a key
 * and puts their die and discard counts back on the matching GND "C" transaction row. Then it
 * upserts the submitted transaction totals, and last it upserts the submitted history rows. The
 * three check actions return a JSON boolean, looking for later rows in tfr_db.BRDR_MVMT and
 * hsg_db.TXN_HSG_FRRW through the class's two contexts.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Transfer.Models;
using System;
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;


namespace WelnoMex.Areas.Housing.Controllers
{
    public partial class FRRController : Controller
    {
        #region Add Frr or Reduce From Mvmt or LOst Module
        /// <summary>
        /// Takes transaction totals, per-family history rows and a key object that carries site,
        /// house and lost date. Most writes call SaveChanges per row, so rows saved before an
        /// exception stay saved; the catch only rethrows.
        /// </summary>
        [HttpPost]
        public ActionResult HSGFRRDT01_FRRWL_INSERT(List<TXN_HSG_FRRW> TXN_HSG_FRRW_REDUCE,List<BRDR_FRRW_HIST> BRDR_FRRW_HIST,BRDR_FRRW_HIST BRDR_FRRW_HIST_DEL)
        {
            
            try
            {
                // When both a list and a key arrive, stored history rows for the key whose
                // BRDR_FML_ID is absent from the submitted list count as removed and are deleted.
                if (BRDR_FRRW_HIST != null && BRDR_FRRW_HIST_DEL != null)
                {
                    var list = hsg_db.BRDR_FRRW_HIST.Where(s => s.SITE_ID == BRDR_FRRW_HIST_DEL.SITE_ID && s.HSG_ID == BRDR_FRRW_HIST_DEL.HSG_ID && s.LOST_DT == BRDR_FRRW_HIST_DEL.LOST_DT).ToList();
                    // The match is made in memory on BRDR_FML_ID alone, because every stored row
                    // already shares the key's site, house and lost date.
                    List<BRDR_FRRW_HIST> NOT_EXISTS_DELLIST = list.Where(a => !BRDR_FRRW_HIST.Any(s => s.BRDR_FML_ID == a.BRDR_FML_ID)).ToList();
                    if (NOT_EXISTS_DELLIST.Count() > 0)
                    {
                        foreach (var i in NOT_EXISTS_DELLIST)
                        {
                            // The loss totals live on the GND "C" transaction row whose TXN_DT
                            // equals the history row's LOST_DT.
                            var d = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == i.SITE_ID && s.HSG_ID == i.HSG_ID && s.GND == "C" && s.TXN_DT == i.LOST_DT).FirstOrDefault();
                            // Convert.ToInt32 turns a null boxed value into 0, so an empty cause
                            // adds nothing; for example, die quantities 2, null and 1 give 3.
                            var die = Convert.ToInt32(i.CAUS_1_DIE_QTY) + Convert.ToInt32(i.CAUS_2_DIE_QTY) + Convert.ToInt32(i.CAUS_3_DIE_QTY);
                            var dscrd = Convert.ToInt32(i.CAUS_1_DSCRD_QTY) + Convert.ToInt32(i.CAUS_2_DSCRD_QTY) + Convert.ToInt32(i.CAUS_3_DSCRD_QTY);
                            if (d != null)
                            {
                                // This undoes the history row's effect: with NET_QTY 10, die 3 and
                                // discard 1, the totals drop by 3 and 1 and NET_QTY becomes 14.
                                d.DIED_TOT = d.DIED_TOT - die;
                                d.DSCRD_TOT = d.DSCRD_TOT - dscrd;
                                d.NET_QTY = (d.NET_QTY + die) + dscrd;
                                hsg_db.Entry(d).State = EntityState.Modified;
                            }
                            // The history row is removed even when no transaction row matched, in
                            // which case no totals change.
                            hsg_db.BRDR_FRRW_HIST.Remove(i);
                        }
                        // All deletions and total adjustments for this key are saved in one
                        // SaveChanges.
                        hsg_db.SaveChanges();
                    }
                }
                else if (BRDR_FRRW_HIST == null && BRDR_FRRW_HIST_DEL != null)
                {
                    // With no submitted list, every stored history row for the key is deleted and
                    // its counts are restored the same way.
                    var list = hsg_db.BRDR_FRRW_HIST.Where(s => s.SITE_ID == BRDR_FRRW_HIST_DEL.SITE_ID && s.HSG_ID == BRDR_FRRW_HIST_DEL.HSG_ID && s.LOST_DT == BRDR_FRRW_HIST_DEL.LOST_DT).ToList();
                    if (list.Count() > 0)
                    {
                        foreach (var i in list)
                        {
                            var d = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == i.SITE_ID && s.HSG_ID == i.HSG_ID && s.GND == "C" && s.TXN_DT == i.LOST_DT).FirstOrDefault();
                            var die = Convert.ToInt32(i.CAUS_1_DIE_QTY) + Convert.ToInt32(i.CAUS_2_DIE_QTY) + Convert.ToInt32(i.CAUS_3_DIE_QTY);
                            var dscrd = Convert.ToInt32(i.CAUS_1_DSCRD_QTY) + Convert.ToInt32(i.CAUS_2_DSCRD_QTY) + Convert.ToInt32(i.CAUS_3_DSCRD_QTY);
                            if (d != null)
                            {
                                d.DIED_TOT = d.DIED_TOT - die;
                                d.DSCRD_TOT = d.DSCRD_TOT - dscrd;
                                d.NET_QTY = (d.NET_QTY + die) + dscrd;
                                hsg_db.Entry(d).State = EntityState.Modified;
                            }
                            hsg_db.BRDR_FRRW_HIST.Remove(i);
                        }
                        hsg_db.SaveChanges();
                    }
                }
                

                // These steps run after the deletions, so totals sent by the client overwrite the
                // values just adjusted. They replace the stored numbers rather than adding to
                // them.
                if (TXN_HSG_FRRW_REDUCE != null)
                {
                    foreach (var fr in TXN_HSG_FRRW_REDUCE)
                    {
                        // At most one GND "C" row per site, house and TXN_DT is expected;
                        // FirstOrDefault takes the first if more exist.
                        var frr = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == fr.SITE_ID && s.HSG_ID == fr.HSG_ID && s.GND == "C" && s.TXN_DT == fr.TXN_DT).FirstOrDefault();
                        if (frr==null)
                        {
                                TXN_HSG_FRRW rw = new TXN_HSG_FRRW();

                                // USR_ID and UDT_USR_ID are fixed at 1, and RCRD_DT is set only on
                                // insert.
                                rw.USR_ID = 1;
                                rw.SITE_ID = fr.SITE_ID;
                                rw.HSG_ID = fr.HSG_ID;
                                rw.TXN_DT = fr.TXN_DT;
                                rw.RCRD_DT = System.DateTime.Now;
                                rw.GND = "C";
                                rw.DIED_TOT = fr.DIED_TOT;
                                rw.DSCRD_TOT = fr.DSCRD_TOT;
                                rw.NET_QTY = fr.NET_QTY;
                                rw.UDT_USR_ID = 1;
                                rw.UDT_DT = DateTime.Now;
                                hsg_db.Entry(rw).State = EntityState.Added;
                                hsg_db.SaveChanges();
                        }
                        else
                        {
                                frr.USR_ID = 1;
                                frr.SITE_ID = fr.SITE_ID;
                                frr.HSG_ID = fr.HSG_ID;
                                frr.TXN_DT = fr.TXN_DT;
                                frr.DIED_TOT = fr.DIED_TOT;
                                frr.DSCRD_TOT = fr.DSCRD_TOT;
                                frr.NET_QTY = fr.NET_QTY;
                                frr.UDT_USR_ID = 1;
                                frr.UDT_DT = DateTime.Now;
                                hsg_db.Entry(frr).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                        }
                    }
                }
                if (BRDR_FRRW_HIST != null)
                {

                    foreach (var f in BRDR_FRRW_HIST)
                    {
                        // A history row is identified by site, house, family and lost date, and
                        // that tuple decides insert or update.
                        var hist = hsg_db.BRDR_FRRW_HIST.Where(s => s.SITE_ID == f.SITE_ID && s.HSG_ID == f.HSG_ID && s.BRDR_FML_ID == f.BRDR_FML_ID && s.LOST_DT == f.LOST_DT).FirstOrDefault();
                        if (hist == null)
                        {
                                BRDR_FRRW_HIST bf = new BRDR_FRRW_HIST();

                                bf.USR_ID = 1;
                                bf.SITE_ID = f.SITE_ID;
                                bf.HSG_ID = f.HSG_ID;
                                bf.RCRD_DT = DateTime.Now;
                                bf.LOST_DT = f.LOST_DT;
                                bf.BRDR_FML_ID = f.BRDR_FML_ID;
                                // PIGLT_QTY is the sum of PIGLT_NET over the family's
                                // AVY_BRDR_FRRW rows. If no row matches, the sum is null and
                                // .Value throws, which the catch rethrows after earlier rows were
                                // already saved.
                                int pg = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == f.SITE_ID && s.HSG_ID == f.HSG_ID && s.BRDR_FML_ID == f.BRDR_FML_ID).Sum(x => x.PIGLT_NET).Value;
                                bf.PIGLT_QTY = pg;
                                bf.CAUS_1 = f.CAUS_1;
                                bf.CAUS_1_DIE_QTY = f.CAUS_1_DIE_QTY;
                                bf.CAUS_1_DSCRD_QTY = f.CAUS_1_DSCRD_QTY;
                                bf.CAUS_2 = f.CAUS_2;
                                bf.CAUS_2_DIE_QTY = f.CAUS_2_DIE_QTY;
                                bf.CAUS_2_DSCRD_QTY = f.CAUS_2_DSCRD_QTY;
                                bf.CAUS_3 = f.CAUS_3;
                                bf.CAUS_3_DIE_QTY = f.CAUS_3_DIE_QTY;
                                bf.CAUS_3_DSCRD_QTY = f.CAUS_3_DSCRD_QTY;
                                // The net equals the summed quantity minus all three causes' dead
                                // and discarded counts; for example, 12 - ((2+1) + (0+1) + (0+0))
                                // = 8.
                                bf.PIGLT_NET = pg - ((f.CAUS_1_DIE_QTY + f.CAUS_1_DSCRD_QTY) + (f.CAUS_2_DIE_QTY + f.CAUS_2_DSCRD_QTY) + (f.CAUS_3_DIE_QTY + f.CAUS_3_DSCRD_QTY));
                                hsg_db.Entry(bf).State = EntityState.Added;
                                hsg_db.SaveChanges();
                        }
                        else
                        {
                                // On update the sum is taken again, so PIGLT_QTY reflects the
                                // current AVY_BRDR_FRRW rows; RCRD_DT and the key fields stay as
                                // stored.
                                int pg = hsg_db.AVY_BRDR_FRRW.Where(s => s.SITE_ID == f.SITE_ID && s.HSG_ID == f.HSG_ID && s.BRDR_FML_ID == f.BRDR_FML_ID).Sum(x => x.PIGLT_NET).Value;
                                hist.PIGLT_QTY = pg;
                                hist.CAUS_1 = f.CAUS_1;
                                hist.CAUS_1_DIE_QTY = f.CAUS_1_DIE_QTY;
                                hist.CAUS_1_DSCRD_QTY = f.CAUS_1_DSCRD_QTY;
                                hist.CAUS_2 = f.CAUS_2;
                                hist.CAUS_2_DIE_QTY = f.CAUS_2_DIE_QTY;
                                hist.CAUS_2_DSCRD_QTY = f.CAUS_2_DSCRD_QTY;
                                hist.CAUS_3 = f.CAUS_3;
                                hist.CAUS_3_DIE_QTY = f.CAUS_3_DIE_QTY;
                                hist.CAUS_3_DSCRD_QTY = f.CAUS_3_DSCRD_QTY;
                                hist.PIGLT_NET = pg - ((f.CAUS_1_DIE_QTY + f.CAUS_1_DSCRD_QTY) + (f.CAUS_2_DIE_QTY + f.CAUS_2_DSCRD_QTY) + (f.CAUS_3_DIE_QTY + f.CAUS_3_DSCRD_QTY));
                                hsg_db.Entry(hist).State = EntityState.Modified;
                                hsg_db.SaveChanges();
                        }
                    }
                }

                // An empty JSON string signals success; failures surface only as exceptions.
                return Json("");
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Returns false when the breeder has a movement with ACTV_ST other than 0 on or after
        /// MVMT_DT with the same NEW_ARRV_DT, and true otherwise.
        /// </summary>
        public ActionResult HSGFRRDT01_REVERT_CHECK_MVMT(string SITE_ID,string HSG_ID,string GND,DateTime? MVMT_DT,DateTime? NEW_ARRV_DT,string BRDR_ID)
        {
            try
            {
                bool DISPLAY=true;
                var BMVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT >= MVMT_DT && s.NEW_ARRV_DT == NEW_ARRV_DT &&s.ACTV_ST!=0).FirstOrDefault();
                // An empty BRDR_ID never blocks, even when a row matched.
                if (BMVMT!=null&&BRDR_ID!="")
                {
                    DISPLAY = false;
                }
                // With DenyGet, MVC refuses to return this JSON to a GET request.
                return Json(DISPLAY, JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {

                throw;
            }
            
        }

        #endregion

        #region Add Frr  From LOst Module

        /// <summary>
        /// Unlike the revert checks, this one ignores breeder and status: any movement at the site
        /// and house after MVMT_DT blocks adding.
        /// </summary>
        public ActionResult HSGFRRDT01_ADD_CHECK_LOST(string SITE_ID, string HSG_ID, string GND, DateTime? MVMT_DT)
        {
            try
            {
                bool DISPLAY = true;
                // The comparison is strictly greater, so a movement on exactly MVMT_DT does not
                // block.
                var BMVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.MVMT_DT > MVMT_DT).FirstOrDefault();
                if (BMVMT != null)
                {
                    DISPLAY = false;
                }
                // Only a later transaction of the same GND that still has NET_QTY above 0 blocks
                // adding.
                var TXNFRR = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.TXN_DT > MVMT_DT && s.GND == GND && s.NET_QTY>0).FirstOrDefault();
                if (TXNFRR != null)
                {
                    DISPLAY = false;
                }
                return Json(DISPLAY, JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {

                throw;
            }
            
        }
        /// <summary>
        /// Both later rows must be absent for the revert to be allowed.
        /// </summary>
        public ActionResult HSGFRRDT01_REVERT_CHECK_LOST(string SITE_ID,string HSG_ID,string GND,DateTime? MVMT_DT,string BRDR_ID,int LOST_TP)
        {
			if (LOST_TP == 0) { LOST_TP = 3; }
			else if (LOST_TP == 1) { LOST_TP =4; }
            try
            {
                bool DISPLAY=true;
                // Later movements of this breeder block the revert unless their ACTV_ST is 3 or 4.
                var BMVMT = tfr_db.BRDR_MVMT.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.BRDR_ID == BRDR_ID && s.MVMT_DT > MVMT_DT &&s.ACTV_ST!=3 && s.ACTV_ST != 4).FirstOrDefault();
                if (BMVMT!=null&&BRDR_ID!="")
                {
                    DISPLAY = false;
                }
                // Any later transaction of the same GND blocks the revert, whatever its NET_QTY,
                // which is stricter than the add check.
                var TXNFRR = hsg_db.TXN_HSG_FRRW.Where(s => s.SITE_ID == SITE_ID && s.HSG_ID == HSG_ID && s.GND == GND && s.TXN_DT > MVMT_DT).FirstOrDefault();
                if (TXNFRR != null)
                {
                    DISPLAY = false;
                }
                // True means the revert is allowed; the caller reads the boolean from the JSON
                // body.
                return Json(DISPLAY, JsonRequestBehavior.DenyGet);
            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion
    }
}
