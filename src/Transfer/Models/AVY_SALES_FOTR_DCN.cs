using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Discount line of a sales document, one per discount rule (MAS_DCN_CUST.DCN_CUST_ID).
    /// </summary>
    public class AVY_SALES_FOTR_DCN
    {
        public int AVY_SALE_FOTR_DCN_SK { get; set; }
        public string SALE_DOC_ID { get; set; }
        public int DCN_CUST_ID { get; set; }
        public int TP_PIG { get; set; }
        public string CASE_OF_DCN { get; set; }
        public Nullable<decimal> DCN_QTY { get; set; }
        public Nullable<decimal> DCN_FOR_CTR_CUST_AMT { get; set; }
        public string DCN_UNIT { get; set; }
        public Nullable<decimal> TOT_AMT { get; set; }
    }
}
