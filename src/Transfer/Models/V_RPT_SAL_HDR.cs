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
        public int PD_TP { get; set; }
        /// <summary>
        /// The customer's account number, name and first address (MAS_CST, MAS_CST_ADR).
        /// </summary>
        public string CST_ID { get; set; }
        public string CST_NM { get; set; }
        public string CST_ADR { get; set; }
        public string WGHT_PPR_ID { get; set; }
        public Nullable<decimal> NET_PRC_AMT { get; set; }
        public string CONSIGNEE { get; set; }
        public string SHIPPER { get; set; }
        public string AUDITER { get; set; }
        public string SIGNATORY { get; set; }
    }
}
