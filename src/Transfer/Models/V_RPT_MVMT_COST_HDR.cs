using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Header of the movement cost report: one row per transfer document (key DOC_CODE).
    /// </summary>
    public class V_RPT_MVMT_COST_HDR
    {
        public string DOC_CODE { get; set; }
        public string SITE_ID { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public string FROM_HSG_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// Number of breeders moved and the sums of their cost lines.
        /// </summary>
        public int BRDR_QTY { get; set; }
        public decimal COST_AMT { get; set; }
        public decimal BRD_DPRC_SUM { get; set; }
        public decimal NET_COST_AMT { get; set; }
    }
}
