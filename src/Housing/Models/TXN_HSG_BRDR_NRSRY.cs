/*
 * A plain data class for one dated row of nullable quantities. Every property has a public setter,
 * and nothing here checks NET_QTY or derives it from the other counts.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class TXN_HSG_BRDR_NRSRY
    {
        public int HSG_NRSRY_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public DateTime TXN_DT { get; set; }
        public DateTime RCRD_DT { get; set; }

        public int? NEW_ARRV_QTY { get; set; }
        public int? TFR_QTY { get; set; }
        public int? HSG_DST { get; set; }
        public int? RCV_QTY { get; set; }
        public int? DIED_TOT { get; set; }
        public int? DSCRD_TOT { get; set; }
        public int? BRDR_SALE_TOT { get; set; }
        public int? PIG_SALE_TOT { get; set; }
        public int? NET_QTY { get; set; }

        /// <summary>
        /// UDT_USR_ID and UDT_DT are nullable, unlike USR_ID and RCRD_DT, so a row can exist
        /// without them.
        /// </summary>
        public int? UDT_USR_ID { get; set; }
        public DateTime? UDT_DT { get; set; }
    }
}
