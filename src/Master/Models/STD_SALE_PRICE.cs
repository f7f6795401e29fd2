/*
 * Entity for the STD_SALE_PRICE set, holding one price row keyed by site, type, item and account
 * fields and valid between FM_DT and TO_DT. There are no navigation properties; related items and
 * sites are reached by matching ITM_NO and SITE_ID strings in queries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class STD_SALE_PRICE
    {
        public int SALE_PRC_SK { get; set; }
        public string SITE_ID { get; set; }
        public string PG_TP { get; set; }
        /// <summary>
        /// Both dates are required, so every row has a closed range. Nothing in the class checks
        /// that FM_DT is not later than TO_DT.
        /// </summary>
        public System.DateTime FM_DT { get; set; }
        public System.DateTime TO_DT { get; set; }
        public string ACTV_ST { get; set; }
        public string REL_TH { get; set; }
        public string REL { get; set; }
        public string AC_CODE { get; set; }
        public string AC_SEL { get; set; }
        public string ITM_NO { get; set; }
        public string PD_NM { get; set; }
        public string SIZE { get; set; }
        public string STYLE { get; set; }
        public string UNIT { get; set; }
        /// <summary>
        /// PRC_AMT is a non-nullable decimal, so an unset price is 0 rather than null.
        /// </summary>
        public decimal PRC_AMT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        /// <summary>
        /// PG_TP_ID is a nullable int alongside the string PG_TP, and nothing here keeps the two in
        /// step.
        /// </summary>
        public Nullable<int> PG_TP_ID { get; set; }
    }
}
