using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Footer of a printed nursery sales note, one row per document (key DOC_CODE);
    /// NET_AMT is written out in Thai words.
    /// </summary>
    public class V_RPT_SAL_NRSRY_FOTR
    {
        public string SITE_ID { get; set; }
        /// <summary>
        /// The sales document's SALE_DOC_ID and SALE_DT, under the names the report filter uses.
        /// </summary>
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public Nullable<decimal> NET_AMT { get; set; }
    }
}
