using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Movement rows of transfer documents, one per breeder moved (key BRDR_MVMT_SK).
    /// </summary>
    public class V_TFRRPTDT01
    {
        public int BRDR_MVMT_SK { get; set; }
        public string SITE_ID { get; set; }
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public string BRDR_ID { get; set; }
        /// <summary>
        /// House the breeder left (FROM_HSG_ID) and the house it was moved to (HSG_ID).
        /// </summary>
        public string FROM_HSG_ID { get; set; }
        public string HSG_ID { get; set; }
    }
}
