/*
 * A plain data class with no methods, holding one row: an integer key, three string identifiers, a
 * date and two amounts.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class HSG_COST_DTL
    {
        public int HSG_COST_DTL_SK { get; set; }
        public string HSG_ID { get; set; }
        public string SITE_ID { get; set; }
        public DateTime COST_DT { get; set; }
        public string ITM_NBR { get; set; }
        /// <summary>
        /// Both decimal amounts are nullable, so a row may carry neither value.
        /// </summary>
        public decimal? COST_FEED_SM { get; set; }
        public decimal? COST_VCCNE_SM { get; set; }
    }
}
