using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Footer of a printed weaning sales note, one row per document (key DOC_CODE);
    /// NET_AMT is written out in Thai words.
    /// </summary>
    public class V_RPT_SAL_WNNG_FOTR
    {
        public string SITE_ID { get; set; }
        /// <summary>
        /// The sales document's SALE_DOC_ID and SALE_DT, under the names the report filter uses.
        /// </summary>
        public string DOC_CODE { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public string PD_DESC { get; set; }
        public Nullable<int> PD_TOT_QTY { get; set; }
        public Nullable<decimal> PD_PER_UNIT { get; set; }
        public string VCNE_DESC { get; set; }
        public Nullable<decimal> VCNE_PER_UNIT { get; set; }
        public string LGST_DESC { get; set; }
        public Nullable<decimal> LGST_PER_UNIT { get; set; }
        public string OTHR_PLS_DESC { get; set; }
        public Nullable<decimal> OTHR_PLS_PER_UNIT { get; set; }
        public string OTHR_MNS_1_DESC { get; set; }
        public Nullable<decimal> OTHR_MNS_1_PER_UNIT { get; set; }
        public string OTHR_MNS_2_DESC { get; set; }
        public Nullable<decimal> OTHR_MNS_2_PER_UNIT { get; set; }
        public Nullable<decimal> AV_WGHT { get; set; }
        public Nullable<decimal> NET_WGHT { get; set; }
        public Nullable<decimal> TOT_AMT { get; set; }
        public Nullable<decimal> DIS_AMT { get; set; }
        public Nullable<decimal> NET_AMT { get; set; }
    }
}
