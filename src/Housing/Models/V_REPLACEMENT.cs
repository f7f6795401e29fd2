/*
 * Carries one record as plain get/set properties with no logic; most counts are nullable, so an
 * unset value stays distinct from zero.
 */
using System;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_REPLACEMENT
    {
        public int HSG_RPLCMT_SK { get; set; }
        public string HSG_ID { get; set; }
        public byte BRDR_GND { get; set; }
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime TXN_DT { get; set; }
        public int? NET_QTY_YEST { get; set; }
        public int? NEW_ARRV_QTY { get; set; }
        public int? TFR_QTY { get; set; }
        public int? RCV_QTY { get; set; }
        public int? DIED_TOT { get; set; }
        public int? DSCRD_TOT { get; set; }
        /// <summary>
        /// Typed as string, unlike DIED_TOT and DSCRD_TOT, so any arithmetic needs parsing first.
        /// </summary>
        public string BRDR_SALE_TOT { get; set; }
        public int? NET_QTY { get; set; }
        public int? TEMP_MNNG { get; set; }
        public int? TEMP_EVNNG { get; set; }
        public int? TEMP_AVG { get; set; }
        public int? HMD_MNNG { get; set; }
        public int? HMD_EVNNG { get; set; }
        public int? HMD_AVG { get; set; }
    }
}
