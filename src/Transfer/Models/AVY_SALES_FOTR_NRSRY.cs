using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Price footer of a nursery-pig sale: as the weaning footer, plus the standard weight
    /// and the price of the weight above it.
    /// </summary>
    public class AVY_SALES_FOTR_NRSRY
    {
        public int AVY_SALE_FOTR_NRSRY_SK { get; set; }
        /// <summary>
        /// One footer per document.
        /// </summary>
        public string SALE_DOC_ID { get; set; }
        public Nullable<int> PD_TP { get; set; }
        public string PD_DESC { get; set; }
        public Nullable<int> PD_TOT_QTY { get; set; }
        public Nullable<decimal> PD_PER_UNIT { get; set; }
        public Nullable<decimal> STD_WGHT { get; set; }
        public Nullable<decimal> EXD_STD_WGHT { get; set; }
        public Nullable<decimal> EXD_STD_WGHT_PER_UNIT { get; set; }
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
        /// <summary>
        /// The document's net amount, copied to the header's NET_PRC_AMT.
        /// </summary>
        public Nullable<decimal> NET_AMT { get; set; }
    }
}
