using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Header of a printed sales delivery note, one row per document (key DOC_CODE).
    /// </summary>
    public class V_RPT_SAL_HDR
    {
        public string SITE_ID { get; set; }
        /// <summary>
        /// The sales document's SALE_DOC_ID and SALE_DT, under the names the report filter uses.
        /// </summary>
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
    }
}
