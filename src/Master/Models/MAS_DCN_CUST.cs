/*
 * Entity for the MAS_DCN_CUST set, holding a numbered entry with grouping fields and two parallel
 * value groups. Each value group pairs a nullable decimal amount with string columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_DCN_CUST
    {
        public int DCN_CUST_SK { get; set; }
        /// <summary>
        /// Unlike the string ids in most other classes here, DCN_CUST_ID and TP_PIG are
        /// non-nullable ints, so an unset value is 0 rather than null.
        /// </summary>
        public int DCN_CUST_ID { get; set; }
        public int TP_PIG { get; set; }
        public string TP_PIG_EN { get; set; }
        public string TP_PIG_TH { get; set; }
        public string GRP_DCN { get; set; }
        public Nullable<int> SUB_GRP_NO { get; set; }
        public string CASE_OF_DCN { get; set; }
        public string DCN_UNIT { get; set; }
        public string DCN_FOR_CTR_CUST { get; set; }
        /// <summary>
        /// The amount and its FRML text are independent properties. Nothing in this class computes
        /// one from the other, so keeping them consistent is left to the code that writes them.
        /// </summary>
        public Nullable<decimal> DCN_FOR_CTR_CUST_AMT { get; set; }
        public string DCN_FOR_CTR_CUST_FRML { get; set; }
        public string DCN_FOR_CUST { get; set; }
        /// <summary>
        /// Same pairing as the group above. A null amount stays null in any lifted arithmetic: null
        /// * 2 is null.
        /// </summary>
        public Nullable<decimal> DCN_FOR_CUST_AMT { get; set; }
        public string DCN_FOR_CUST_FRML { get; set; }
        public string DCN_CD { get; set; }
        public string DCN_REM { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
