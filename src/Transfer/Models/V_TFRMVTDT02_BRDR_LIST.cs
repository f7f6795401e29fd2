using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Breeders that may be transferred: BRDR_MVMT rows, one per row (key BRDR_MVMT_SK).
    /// </summary>
    public class V_TFRMVTDT02_BRDR_LIST
    {
        public int BRDR_MVMT_SK { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public string BRDR_ID { get; set; }
        public int ACTV_ST { get; set; }
    }
}
