/*
 * Entity class holding one depreciation record for a BRDR_ID, exposed through
 * FIS_DPC_DBEntities.BRDR_DPRC. Cost, cost total and scrap value are required decimals, while net
 * value, the date and the two parallel schedules (suffix _1 and _2, each with a year count, day
 * total, per-day rate and last day) are nullable, as are book value and its day count. Creation
 * user and time are required; update user and time may be null.
 */
namespace WelnoMex.Areas.Depreciation.Models
{
    using System;
    
    public class BRDR_DPRC
    {
        public int BRDR_DPRC_SK { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_DPRC_CODE { get; set; }
        public string ST { get; set; }
        public decimal COST_AMT { get; set; }
        public decimal COST_RP_TOT { get; set; }
        public decimal SCRP_VAL { get; set; }
        public Nullable<decimal> NET_VAL { get; set; }
        public Nullable<System.DateTime> DT { get; set; }
        public Nullable<int> NO_OF_YR_FOR_DPRC_1 { get; set; }
        public Nullable<int> TOT_DAY_AMT_DPRC_1 { get; set; }
        public Nullable<decimal> DPRC_RATE_PER_DAY_1 { get; set; }
        public Nullable<System.DateTime> LAST_DAY_DPRC_1 { get; set; }
        public Nullable<int> NO_OF_YEAR_FOR_DPRC_2 { get; set; }
        public Nullable<int> TOT_DAY_AMT_DPRC_2 { get; set; }
        public Nullable<decimal> DPRC_RATE_PER_DAY_2 { get; set; }
        public Nullable<System.DateTime> LAST_DAY_DPRC_2 { get; set; }
        public Nullable<decimal> BOOK_VAL { get; set; }
        public Nullable<int> TOT_DAY_OF_BOOK_VAL { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
