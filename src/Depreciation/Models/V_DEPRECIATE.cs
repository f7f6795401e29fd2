/*
 * Entity class for rows read through FIS_DPC_DBEntities.V_DEPRECIATE, identified by the string
 * UK_KEY and sharing BRDR_DPRC_SK and BRDR_DPRC_CODE with BRDR_DPRC, where the key is nullable
 * here. Besides document, site, housing and BRDR identifiers, it carries cost, scrap and net
 * values, a main period (ST_DT to END_DT with YEAR_QTY, DAY_QTY and DPRC_P_DAY), a second period
 * in the 5Y-suffixed fields, and a required book date with its day count and book value.
 */
namespace WelnoMex.Areas.Depreciation.Models
{
    using System;
    
    public class V_DEPRECIATE
    {
        public string UK_KEY { get; set; }
        public Nullable<int> BRDR_DPRC_SK { get; set; }
        public string DOC_NO { get; set; }
        public string ST { get; set; }
        public string HSG_ID { get; set; }
        public string HSG_TP_CODE { get; set; }
        public string SITE_ID { get; set; }
        public string BRDR_ID_USED { get; set; }
        public string BRDR_TP { get; set; }
        public string BRDR_DPRC_CODE { get; set; }
        public Nullable<decimal> COST_AMT { get; set; }
        public Nullable<decimal> SCRP_VAL { get; set; }
        public Nullable<decimal> NET_VAL { get; set; }
        public Nullable<System.DateTime> RCV_DT { get; set; }
        public Nullable<System.DateTime> ST_DT { get; set; }
        public Nullable<System.DateTime> END_DT { get; set; }
        public int YEAR_QTY { get; set; }
        public Nullable<int> DAY_QTY { get; set; }
        public Nullable<decimal> DPRC_P_DAY { get; set; }
        public Nullable<System.DateTime> END_DT_5_YR { get; set; }
        public Nullable<int> YR_QTY_5Y { get; set; }
        public Nullable<int> DY_QTY_5Y { get; set; }
        public Nullable<decimal> DPRC_DY_5Y { get; set; }
        public System.DateTime BOOK_DT { get; set; }
        public Nullable<int> BOOK_DT_QTY { get; set; }
        public Nullable<decimal> BOOK_VALUE { get; set; }
        public Nullable<System.DateTime> CRT_DT { get; set; }
    }
}
