/*
 * Entity for the MAS_BRDR_ALL set. It is the widest of the three BRDR record classes: MAS_BRDR_GGP
 * and MAS_BRDR_PS reuse only names and types that also appear here, so copying by property name
 * from this class into either of them needs no conversion.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_BRDR_ALL
    {
        /// <summary>
        /// This is the only non-nullable property, so every other value, including both timestamps,
        /// can be absent on a stored row.
        /// </summary>
        public int BRDR_ALL_SK { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_ID_ORIG { get; set; }
        public string BRDR_ID_USED { get; set; }
        public string BRDR_TP { get; set; }
        public Nullable<int> LINE { get; set; }
        public string GNE { get; set; }
        public string GND { get; set; }
        public Nullable<int> GEN { get; set; }
        public string BLOOD_LVL { get; set; }
        /// <summary>
        /// These are plain strings, not navigation properties, so EF never loads the referenced
        /// records automatically. Reaching them takes a separate query that matches on the string.
        /// </summary>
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
        /// Nullable decimals use lifted arithmetic. If EBV_ADG is 1.5 and EBV_LEN is null, then
        /// EBV_ADG + EBV_LEN is null rather than 1.5, so sums across these columns need explicit
        /// null handling.
        /// </summary>
        public Nullable<decimal> ADG { get; set; }
        /// <summary>
        /// FCR is a string while its numeric neighbours are decimals, so it sorts and compares as
        /// text. For example, "10" orders before "9".
        /// </summary>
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
        /// Unlike the classes that carry CRT_USR_ID, this class has nullable timestamps and keeps
        /// no user ids.
        /// </summary>
        public Nullable<System.DateTime> CRT_DT { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
