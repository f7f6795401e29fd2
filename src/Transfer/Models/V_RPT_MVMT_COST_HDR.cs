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
    }
}
