/*
 * A plain data class for one dated row of nullable counts, with two parallel sets of twelve
 * numbered breakdown columns. No code here computes DIED_TOT or DSCRD_TOT from those columns or
 * checks them against one another.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class TXN_HSG_PGGRY
    {
        public int HSG_PGGRY_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public DateTime TXN_DT { get; set; }
        public DateTime RCRD_DT { get; set; }

        /// <summary>
        /// GEN has no counterpart in TXN_HSG_BRDR_NRSRY.
        /// </summary>
        public int? GEN { get; set; }
        public int? NEW_ARRV_QTY { get; set; }
        public int? TFR_QTY { get; set; }
        public int? HSG_DST { get; set; }
        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }
        public int? DSCRD_TOT { get; set; }

        /// <summary>
        /// This single SALE_TOT stands where TXN_HSG_BRDR_NRSRY has BRDR_SALE_TOT and PIG_SALE_TOT.
        /// </summary>
        public int? SALE_TOT { get; set; }
        public int? NET_QTY { get; set; }

        /// <summary>
        /// The DIED_ columns are numbered 1 to 12, each with its own suffix.
        /// </summary>
        public int? DIED_1_BRT { get; set; }
        public int? DIED_2_COCH { get; set; }
        public int? DIED_3_DRRHA { get; set; }
        public int? DIED_4_LEG { get; set; }
        public int? DIED_5_SKIN { get; set; }
        public int? DIED_6_SCBS { get; set; }
        public int? DIED_7_TET { get; set; }
        public int? DIED_8_SLIM { get; set; }
        public int? DIED_9_JNDCE { get; set; }
        public int? DIED_10_RED { get; set; }
        public int? DIED_11_WEAK { get; set; }
        public int? DIED_12_OTHR { get; set; }

        /// <summary>
        /// These mirror the DIED_ columns slot for slot, with the same numbers and suffixes.
        /// </summary>
        public int? DSCRD_1_BRT { get; set; }
        public int? DSCRD_2_COCH { get; set; }
        public int? DSCRD_3_DRRHA { get; set; }
        public int? DSCRD_4_LEG { get; set; }
        public int? DSCRD_5_SKIN { get; set; }
        public int? DSCRD_6_SCBS { get; set; }
        public int? DSCRD_7_TET { get; set; }
        public int? DSCRD_8_SLIM { get; set; }
        public int? DSCRD_9_JNDCE { get; set; }
        public int? DSCRD_10_RED { get; set; }
        public int? DSCRD_11_WEAK { get; set; }
        public int? DSCRD_12_OTHR { get; set; }

        /// <summary>
        /// The UDT_ fields are nullable, so a row may lack them.
        /// </summary>
        public int? UDT_USR_ID { get; set; }
        public DateTime? UDT_DT { get; set; }
    }
}
