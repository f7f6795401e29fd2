/*
 * Holds one row of the V_MAS_BRDR_ALL entity set in FIS_BRD_DBEntities, pairing STG_BRDR_PS column
 * names with typed counterparts of several STG_BRDR_GGP text columns.
 */
using System;

namespace WelnoMex.Areas.Breeding.Models
{
    public class V_MAS_BRDR_ALL
    {
        public string UK_KEY { get; set; }
        /// <summary>
        /// BRDR_ALL_SK is the only non-nullable property in this class.
        /// </summary>
        public int BRDR_ALL_SK { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public string BRDR_ID { get; set; }
        /// <summary>
        /// BRDR_ID, BRDR_ID_ORIG and BRDR_ID_USED are separate columns, and nothing in this class
        /// keeps them in step.
        /// </summary>
        public string BRDR_ID_ORIG { get; set; }
        public string BRDR_ID_USED { get; set; }
        public string BRDR_TP { get; set; }
        /// <summary>
        /// This is a nullable int here but a string on STG_BRDR_GGP, so values moved between the
        /// two need conversion.
        /// </summary>
        public Nullable<int> LINE { get; set; }
        public string GNE { get; set; }
        public string GND { get; set; }
        public Nullable<int> GEN { get; set; }
        public string BLOOD_LVL { get; set; }
        public string FTHR_BRDR_ID { get; set; }
        public string MTHR_BRDR_ID { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<System.DateTime> GNE_TST_DT { get; set; }
        public Nullable<int> BRST_LEFT { get; set; }
        public Nullable<int> BRST_RGHT { get; set; }
        public Nullable<System.DateTime> DT_RCVD { get; set; }
        public Nullable<System.DateTime> DT_USED { get; set; }
        public Nullable<int> WGHT_RCVD { get; set; }
        /// <summary>
        /// These are nullable decimals, so null means no value rather than zero; sums and averages
        /// must skip nulls or give them a default.
        /// </summary>
        public Nullable<decimal> ADG { get; set; }
        public string FCR { get; set; }
        public Nullable<decimal> EBV_ADG { get; set; }
        public Nullable<decimal> EBV_LEN { get; set; }
        public Nullable<decimal> EBV_BF { get; set; }
        public Nullable<decimal> EBV_MIX { get; set; }
        public Nullable<decimal> INDEX { get; set; }
        public Nullable<decimal> EBV_NBA { get; set; }
        public Nullable<decimal> INDEX_F { get; set; }
        public Nullable<decimal> INBRD { get; set; }
        public string REM { get; set; }
        public string ST { get; set; }
        public string VACCINE { get; set; }
        public string SITE_ID_ORIG { get; set; }
        public string HSG_ID_ORIG { get; set; }
        public string DEST_SITE_ID { get; set; }
        /// <summary>
        /// This column is nullable here though required on STG_BRDR_PS, and UDT_DT has no
        /// counterpart on STG_BRDR_PS or STG_BRDR_GGP.
        /// </summary>
        public Nullable<System.DateTime> CRT_DT { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
