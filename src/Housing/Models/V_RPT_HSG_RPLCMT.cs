/*
 * Holds one report row as flat auto-properties with no logic; every value-typed property is
 * nullable, including NEW_ARRV_DT.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_RPLCMT
    {
        public string UK_KEY { get; set; }

        public int? HSG_RPLCMT_SK { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public string GND { get; set; }

		/// <summary>
		/// GND_DESC sits beside GND as a separate string, and nothing here keeps the two
		/// consistent, so whoever fills one must set the other.
		/// </summary>
		public string GND_DESC { get; set; }

		public int? BALANCE_QTY { get; set; }

        public DateTime? NEW_ARRV_DT { get; set; }

        public int? NEW_ARRV_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? BRDR_SALE_TOT { get; set; }

        /// <summary>
        /// NET_QTY is stored rather than computed from the other counts, so it reflects only the
        /// value that was assigned.
        /// </summary>
        public int? NET_QTY { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
