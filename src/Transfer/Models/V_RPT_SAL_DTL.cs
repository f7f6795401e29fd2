using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Lines of a printed sales delivery note (key AVY_SALE_DTL_SK).
    /// </summary>
    public class V_RPT_SAL_DTL
    {
        public int AVY_SALE_DTL_SK { get; set; }
        public string SITE_ID { get; set; }
        /// <summary>
        /// The sales document's SALE_DOC_ID and SALE_DT, under the names the report filter uses.
        /// </summary>
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int SEQ { get; set; }
        public string HSG_ID { get; set; }
        public string BRDR_ID { get; set; }
        public string GND { get; set; }
        public string BRDR_F { get; set; }
        public Nullable<int> PD_AMT { get; set; }
        public Nullable<int> PD_WGHT { get; set; }
        public Nullable<int> PD_WGHT_AV { get; set; }
    }
}
