/*
 * Holds one row of the STG_BRDR_PS entity set in FIS_BRD_DBEntities; most of its column names
 * reappear on V_MAS_BRDR_ALL.
 */
using System;

namespace WelnoMex.Areas.Breeding.Models
{
    public class STG_BRDR_PS
    {
        public int BRDR_PS_NO { get; set; }
        public string GENE { get; set; }
        public string BRDR_ID { get; set; }
        public string BLOOD_LVL { get; set; }
        public string FTHR_BRDR_ID { get; set; }
        public string MTHR_BRDR_ID { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<int> BRST_LEFT { get; set; }
        public Nullable<int> BRST_RGHT { get; set; }
        public string ST { get; set; }
        public string VACCINE { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// This property is non-nullable, so a new object holds DateTime.MinValue unless it is set;
        /// V_MAS_BRDR_ALL allows null for the same column.
        /// </summary>
        public System.DateTime CRT_DT { get; set; }
        public string DEST_SITE_ID { get; set; }
    }
}
