/*
 * Carries one record keyed by BRDR_LOST_SK as plain auto-properties with no logic, so every value
 * is whatever the caller or loader assigns.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_HSGRPLDT01_BRDR_LOST
    {
        public int BRDR_LOST_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public DateTime RCRD_DT { get; set; }
        /// <summary>
        /// LOST_DT reads DateTime.MinValue if it is never set, while NEW_ARRV_DT and LOST_TP may be
        /// null and need a check before use.
        /// </summary>
        public DateTime LOST_DT { get; set; }
        public DateTime? NEW_ARRV_DT { get; set; }
        public string BRDR_ID { get; set; }
        public int? LOST_TP { get; set; }
        public string CAUS_1 { get; set; }
        public string CAUS_2 { get; set; }
        public string CAUS_3 { get; set; }
        public string GND { get; set; }
    }
}
