using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Header of one sales document (weaned pigs, nursery pigs or breeders).
    /// PD_TP is the product type: 1 breeders, 2 weaning, 3 nursery.
    /// </summary>
    public class AVY_SALES_HDR
    {
        /// <summary>
        /// Identity; the newest document of the user's sites is found by it.
        /// </summary>
        public int AVY_SALE_HDR_SK { get; set; }
        /// <summary>
        /// "DO" + site + year, "-" and a four-digit running number.
        /// </summary>
        public string SALE_DOC_ID { get; set; }
        public string SITE_ID { get; set; }
        public int USR_ID { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime SALE_DT { get; set; }
        public int PD_TP { get; set; }
        /// <summary>
        /// The customer's account number (MAS_CST.AC_NBR), as Get_Address looks it up.
        /// </summary>
        public string CST_ID { get; set; }
        public string WGHT_PPR_ID { get; set; }
        /// <summary>
        /// Copied from the footer's NET_AMT.
        /// </summary>
        public Nullable<decimal> NET_PRC_AMT { get; set; }
        public string CONSIGNEE { get; set; }
        public string SHIPPER { get; set; }
        public string AUDITER { get; set; }
        public string SIGNATORY { get; set; }
    }
}
