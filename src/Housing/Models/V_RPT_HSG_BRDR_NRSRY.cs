/*
 * Holds one report row as flat auto-properties; every value-typed property is nullable, and the
 * string columns may be null too.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_BRDR_NRSRY
    {
        public string UK_KEY { get; set; }

        public int? HSG_NRSRY_SK { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        /// <summary>
        /// Spelled BALANCE_QT, not BALANCE_QTY as in V_RPT_HSG_BRDR_M, so any reference must use
        /// this exact name.
        /// </summary>
        public int? BALANCE_QT { get; set; }

        public int? NEW_ARRV_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        /// <summary>
        /// HSG_DST is an int? here, and it appears alongside PIG_SALE_TOT; neither property exists
        /// on V_RPT_HSG_BRDR_M.
        /// </summary>
        public int? HSG_DST { get; set; }

        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? BRDR_SALE_TOT { get; set; }

        public int? PIG_SALE_TOT { get; set; }

        public int? NET_QTY { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
