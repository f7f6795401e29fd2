/*
 * Carries one movement record keyed by BRDR_MVMT_SK as plain auto-properties with no logic.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_HSGRPLDT01_BRDR_MVMT
    {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// NEW_ARRV_DT and MVMT_DT are non-nullable here, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime NEW_ARRV_DT { get; set; }
        public DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public DateTime? DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public DateTime CRT_DT { get; set; }
        /// <summary>
        /// Of the value-typed properties, only the UDT_ pair and DEST_HSG_DT are nullable; the CRT_
        /// pair always holds a value, which is 0 or DateTime.MinValue if unset.
        /// </summary>
        public int? UDT_USR_ID { get; set; }
        public DateTime? UDT_DT { get; set; }
        public string GND { get; set; }
    }
}
