/*
 * Holds a user record as plain auto-properties with no validation or logic, so any value, null
 * strings included, is stored and returned as set.
 */
using System;

namespace WelnoMex.Areas.Master.Models
{
    public class MAS_USR
    {
        public int USR_AC_SK { get; set; }
        public string USR_ID { get; set; }
        public string USR_NM { get; set; }
        public string PASSWORD { get; set; }
        public string DEP_ID { get; set; }
        public string ACTIVE { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a record can lack either one, and readers of CRT_DATE
        /// or UPD_DATE must check HasValue before using the date.
        /// </summary>
        public DateTime? CRT_DATE { get; set; }
        public string CRT_BY { get; set; }
        public DateTime? UPD_DATE { get; set; }
        public string UPD_BY { get; set; }

        public string PR_NAME { get; set; }

        public string F_NAME { get; set; }
        public string L_NAME { get; set; }
        public string TEL { get; set; }
        public string EMAIL { get; set; }
        public string REF_EMP_ID { get; set; }
        public string ACC_TYPE { get; set; }
    }
}
