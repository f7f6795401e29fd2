/*
 * Holds one report row as flat auto-properties with no logic; every value-typed column, including
 * ORDER_NO, is nullable.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_MATE
    {
        public string UK_KEY { get; set; }

        public int? HSG_MATE_SK { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public string GND { get; set; }

        public int? BALANCE_QTY { get; set; }

        public int? FM_FRRW_QTY { get; set; }

        public int? FM_RPLCMT_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        /// <summary>
        /// CHG_ST and INSMN_TOT are nullable ints like the quantity columns, so a row with no value
        /// carries null, not 0.
        /// </summary>
        public int? CHG_ST { get; set; }

        public int? INSMN_TOT { get; set; }

        public int? NET_QTY { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }

        /// <summary>
        /// ORDER_NO appears only on this class among the report classes here; since it is int?,
        /// LINQ OrderBy with the default comparer puts null values first.
        /// </summary>
        public int? ORDER_NO { get; set; }
    }
}
