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
    }
}
