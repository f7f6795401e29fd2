using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Lines of the movement cost report, one per breeder moved (key BRDR_MVMT_SK).
    /// </summary>
    public class V_RPT_MVMT_COST_DTL
    {
        public int BRDR_MVMT_SK { get; set; }
        public string SITE_ID { get; set; }
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string FROM_HSG_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// The breeder's saved depreciation: cost, depreciation booked so far, and the net cost (book value) moved.
        /// </summary>
        public decimal COST_AMT { get; set; }
        public decimal BRD_DPRC_SUM { get; set; }
        public decimal NET_COST_AMT { get; set; }
    }
}
