using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Sales document list: one row per document (key SALE_DOC_ID).
    /// </summary>
    public class V_TFRSALDT01
    {
        public string SALE_DOC_ID { get; set; }
        public string SITE_ID { get; set; }
        public System.DateTime SALE_DT { get; set; }
        public int PD_TP { get; set; }
        /// <summary>
        /// The customer's account number and name (MAS_CST.NM).
        /// </summary>
        public string CST_ID { get; set; }
        public string CST_NM { get; set; }
        public Nullable<decimal> NET_PRC_AMT { get; set; }
    }
}
