/*
 * Holds one quality-test record as a plain Entity Framework entity, reached through a DbSet on
 * FIS_HSG_DBEntities, with a test type (QLY_TST_TP) that the context's GET_QLY_TST function also
 * takes as an argument. The class has no logic: totals such as TOT_AMT, NOT_QUL_TOT_AMT,
 * ABRM_TOT_AMT and NET_TOT_AMT are stored values, not computed from the numbered amounts, so
 * whoever fills the object must keep them consistent.
 */
using System;

namespace WelnoMex.Areas.Housing.Models
{
    public class AVY_QLY_TST_PGGRY
    {
        public int AVY_QLY_TST_PGGRY_SK { get; set; }
        public int AVY_QLY_TST_PGGRY_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public string QLY_TST_TP { get; set; }
        public string WK { get; set; }
        /// <summary>
        /// Stored as a nullable DateTime, while GET_QLY_TST takes its date argument as a string, so
        /// a value taken from here must be converted before being passed there.
        /// </summary>
        public Nullable<System.DateTime> DT_QLY_TST { get; set; }
        /// <summary>
        /// Seven weight-range counts sit beside TOT_AMT; nothing here sums them, and any of them
        /// may be null.
        /// </summary>
        public Nullable<int> WGHT_RNG_AMT_1 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_2 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_3 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_4 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_5 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_6 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_7 { get; set; }
        public Nullable<int> TOT_AMT { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_1 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_2 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_3 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_4 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_5 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_6 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_7 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_8 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_9 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_10 { get; set; }
        public Nullable<int> NOT_QUL_TOT_AMT { get; set; }
        public Nullable<int> ABRM_TP_AMT_1 { get; set; }
        public Nullable<int> ABRM_TP_AMT_2 { get; set; }
        public Nullable<int> ABRM_TP_AMT_3 { get; set; }
        public Nullable<int> ABRM_TP_AMT_4 { get; set; }
        public Nullable<int> ABRM_TP_AMT_5 { get; set; }
        public Nullable<int> ABRM_TP_AMT_6 { get; set; }
        public Nullable<int> ABRM_TP_AMT_7 { get; set; }
        public Nullable<int> ABRM_TP_AMT_8 { get; set; }
        public Nullable<int> ABRM_TP_AMT_9 { get; set; }
        public Nullable<int> ABRM_TP_AMT_10 { get; set; }
        public Nullable<int> ABRM_TP_AMT_11 { get; set; }
        public Nullable<int> ABRM_TP_AMT_12 { get; set; }
        public Nullable<int> ABRM_TP_AMT_13 { get; set; }
        public Nullable<int> ABRM_TP_AMT_14 { get; set; }
        public Nullable<int> ABRM_TOT_AMT { get; set; }
        public Nullable<int> ABRM_TP_TOT_AMT { get; set; }
        public Nullable<int> NET_TOT_AMT { get; set; }
        public string REM { get; set; }
        /// <summary>
        /// The creation fields are not nullable, so an object built without setting them carries 0
        /// and DateTime.MinValue.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        /// <summary>
        /// Unlike the creation pair, the update fields may be null.
        /// </summary>
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
