/*
 * A plain data class holding one row of decimal and integer amounts alongside HSG_ID, SITE_ID and
 * COST_DT. It has no methods, so no code here derives or checks any of its fields against the
 * others.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class HSG_COST_SUM
    {
        public int HSG_COST_SUM_SK { get; set; }
        public string HSG_ID { get; set; }
        public string SITE_ID { get; set; }
        public DateTime COST_DT { get; set; }
        public decimal? COST_FEED_SM { get; set; }
        public decimal? COST_VCCNE_SM { get; set; }
        public decimal? BRD_DPRC_SUM_1 { get; set; }
        /// <summary>
        /// BOOK_VAL_1 and BOOK_VAL_2 are whole numbers, unlike the decimal fields beside them.
        /// </summary>
        public int? BOOK_VAL_1 { get; set; }
        public decimal? BRD_DPRC_SUM_2 { get; set; }
        public int? BOOK_VAL_2 { get; set; }
        public decimal? DRC_LBOR_COST { get; set; }
        public decimal? OVHD_COST { get; set; }
        public decimal? LGST_COST { get; set; }
        /// <summary>
        /// NET_COST_AMT and NET_PIG_QTY are int?, so they cannot hold fractional values.
        /// </summary>
        public int? NET_COST_AMT { get; set; }
        public decimal? PIG_QTY { get; set; }
        public decimal? COST_PER_UNIT { get; set; }
        public decimal? COST_PER_PSN { get; set; }
        public int? NET_PIG_QTY { get; set; }
        public decimal? NET_COST_PER_HSG { get; set; }
    }
}
