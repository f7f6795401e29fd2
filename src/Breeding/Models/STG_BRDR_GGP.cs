/*
 * Holds one row of the STG_BRDR_GGP entity set that FIS_BRD_DBEntities exposes; most columns are
 * strings, and only the key, L_TEAT, R_TEAT and the two dates are typed.
 */
using System;

namespace WelnoMex.Areas.Breeding.Models
{
    public class STG_BRDR_GGP
    {
        /// <summary>
        /// This is the only non-nullable property; every other column may be null.
        /// </summary>
        public int STG_BRDR_GGP_SK { get; set; }
        public string GENE { get; set; }
        public string GENERATION { get; set; }
        public string HYS { get; set; }
        public string EAR_NUMBER { get; set; }
        public string FATHER { get; set; }
        public string MOTHER { get; set; }
        public string GRAND_FATHER_M { get; set; }
        public string GRAND_MOTHER_M { get; set; }
        public string GRAND_FATHER_F { get; set; }
        public string GRAND_MOTHER_F { get; set; }
        public string LINE { get; set; }
        public string BREED { get; set; }
        public string SEX { get; set; }
        public string ADG2 { get; set; }
        public string LENV { get; set; }
        public string WIDV { get; set; }
        public string LEN { get; set; }
        public string HEI { get; set; }
        public string TEAT { get; set; }
        public string BF { get; set; }
        public string WEIGHT_IN { get; set; }
        public string WEIGHT_2 { get; set; }
        public string BF1 { get; set; }
        public string BF2 { get; set; }
        /// <summary>
        /// A null here means no stored value, which is not the same as zero.
        /// </summary>
        public Nullable<int> L_TEAT { get; set; }
        public Nullable<int> R_TEAT { get; set; }
        public string FCR { get; set; }
        /// <summary>
        /// Rows may lack either date, so ordering or filtering by them must handle null.
        /// </summary>
        public Nullable<System.DateTime> BIRTH_DATE { get; set; }
        public Nullable<System.DateTime> SELECT_DATE { get; set; }
        public string SELEC_WEEK { get; set; }
        public string HOUSING { get; set; }
        /// <summary>
        /// EBVADG through INBRED are text here but nullable decimals under similar names on
        /// V_MAS_BRDR_ALL, so moving values across needs parsing that can fail on non-numeric text.
        /// </summary>
        public string EBVADG { get; set; }
        public string EBVLEN { get; set; }
        public string EBVBF { get; set; }
        public string EBVMIX { get; set; }
        public string INDEXMIX { get; set; }
        public string EBVNBA { get; set; }
        public string INDEXF { get; set; }
        public string INBRED { get; set; }
        public string SELECT_RESULT { get; set; }
        public string SELECT_REASON_FAIL { get; set; }
    }
}
