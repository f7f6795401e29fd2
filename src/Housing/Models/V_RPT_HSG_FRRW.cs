/*
 * Holds one report row as flat auto-properties with no logic, and each value-typed column is
 * nullable, so a missing value stays null instead of 0.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_FRRW
    {
        public string UK_KEY { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public string GND { get; set; }

        /// <summary>
        /// Named BALANCE_QT like V_RPT_HSG_BRDR_NRSRY, not BALANCE_QTY, so references must match
        /// this spelling.
        /// </summary>
        public int? BALANCE_QT { get; set; }

        public int? FROM_HSG_MATE_QTY { get; set; }

        public int? FRRW_QTY { get; set; }

        public int? BRN_NET_QTY { get; set; }

        /// <summary>
        /// Lifted int? arithmetic applies here: TFR_QTY = 3 plus DIED_TOT = null sums to null
        /// unless each operand is coalesced with ?? 0.
        /// </summary>
        public int? TFR_QTY { get; set; }

        public int? RCV_QTY { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? WN_QTY { get; set; }

        public int? NET_QTY { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
