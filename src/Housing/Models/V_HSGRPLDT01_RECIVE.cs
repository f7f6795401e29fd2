/*
 * Combines sale fields (AVY_SALE_DTL_SK, SALE_DOC_ID, SEQ) with movement and housing fields in one
 * flat record of auto-properties with no logic.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_HSGRPLDT01_RECIVE
    {
        /// <summary>
        /// BRDR_MVMT_SK is int? here but int in V_HSGRPLDT01_BRDR_MVMT, so copying it across needs
        /// a null check; reading .Value on null throws InvalidOperationException.
        /// </summary>
        public int? BRDR_MVMT_SK { get; set; }
        public string CO_ID { get; set; }
        public string SITE_ID { get; set; }
        public DateTime SALE_DT { get; set; }
        public int AVY_SALE_DTL_SK { get; set; }
        public string SALE_DOC_ID { get; set; }
        public int SEQ { get; set; }
        public string BRDR_F { get; set; }
        public string GND { get; set; }
        public string BRDR_ID { get; set; }
        /// <summary>
        /// PD_AMT, PD_WGHT and PD_WGHT_AV are nullable ints, so fractional values cannot be stored
        /// and a missing value stays null.
        /// </summary>
        public int? PD_AMT { get; set; }
        public int? PD_WGHT { get; set; }
        public int? PD_WGHT_AV { get; set; }
        public string HSG_ID { get; set; }
        public string DEST_HSG_ID { get; set; }
        public DateTime? DEST_HSG_DT { get; set; }
        public string BUY_SITE_ID { get; set; }
        public string BUY_HSG_ID { get; set; }
        public DateTime? MVMT_DT { get; set; }
        public DateTime? NEW_ARRV_DT { get; set; }
    }
}
