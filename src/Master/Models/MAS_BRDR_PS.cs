/*
 * Entity for the MAS_BRDR_PS set. Its properties are a subset of MAS_BRDR_GGP's, with identical
 * names and types, and it has no numeric index or audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_BRDR_PS
    {
        /// <summary>
        /// Parent ids and dates are all nullable, so a row can be stored with only this key filled
        /// in.
        /// </summary>
        public int BRDR_PS_SK { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_ID_ORIG { get; set; }
        public Nullable<int> LINE { get; set; }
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
        public string REM { get; set; }
        public string ST { get; set; }
    }
}
