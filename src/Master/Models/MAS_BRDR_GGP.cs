/*
 * Entity for the MAS_BRDR_GGP set. Every property except the key also appears in MAS_BRDR_ALL with
 * the same name and type, and MAS_BRDR_PS in turn reuses a subset of these, so values can be
 * copied between the three by name without conversion.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_BRDR_GGP
    {
        /// <summary>
        /// Each class has its own integer key column, so this value is not interchangeable with
        /// BRDR_ALL_SK even when BRDR_ID matches.
        /// </summary>
        public int BRDR_GGP_SK { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_ID_ORIG { get; set; }
        public Nullable<int> LINE { get; set; }
        public string GNE { get; set; }
        public string GND { get; set; }
        public string BLOOD_LVL { get; set; }
        public string FTHR_BRDR_ID { get; set; }
        public string MTHR_BRDR_ID { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<int> BRST_LEFT { get; set; }
        public Nullable<int> BRST_RGHT { get; set; }
        public Nullable<System.DateTime> DT_RCVD { get; set; }
        public Nullable<System.DateTime> DT_USED { get; set; }
        public Nullable<int> WGHT_RCVD { get; set; }
        public Nullable<decimal> ADG { get; set; }
        public string FCR { get; set; }
        public Nullable<decimal> INDEX { get; set; }
        public Nullable<decimal> INDEX_F { get; set; }
        public Nullable<decimal> INBRD { get; set; }
        public string REM { get; set; }
        /// <summary>
        /// ST is a string here but an int in MAS_BRDR_ST, so any comparison between the two needs a
        /// conversion inside the query.
        /// </summary>
        public string ST { get; set; }
    }
}
