using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Transfer document list: one row per document (key DOC_CODE).
    /// </summary>
    public class V_TFRMVTDT01
    {
        public string DOC_CODE { get; set; }
        public string SITE_ID { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        /// <summary>
        /// Destination house, and the arrival date the breeders' stock rows are kept under.
        /// </summary>
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
    }
}
