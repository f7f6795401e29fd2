/*
 * Holds one report row as flat auto-properties with no logic; apart from the string columns, every
 * property is nullable, so null and 0 stay distinct.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_BRDR_M
    {
        public string UK_KEY { get; set; }

        public int? HSG_BRDR_SK { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public string BLOOD_LVL { get; set; }

        public string BRDR_TP { get; set; }

        /// <summary>
        /// Arithmetic on these int? quantities uses lifted operators: 5 + null gives null, so a
        /// total built from them needs ?? 0 wherever a column may be missing.
        /// </summary>
        public int? BALANCE_QTY { get; set; }

        public DateTime? NEW_ARRV_DT { get; set; }

        public int? NEW_ARRV_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? BRDR_SALE_TOT { get; set; }

        public int? NET_QTY { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
