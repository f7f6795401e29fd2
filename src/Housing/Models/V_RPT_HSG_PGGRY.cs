/*
 * Holds one report row as flat auto-properties with no logic. It is laid out like V_RPT_HSG_NRSRY
 * but has HSG_DST as int?, NET_QTY instead of NET_AMT, and USR_ID instead of USER_ID.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_PGGRY
    {
        public string UK_KEY { get; set; }

        public int? HSG_PGGRY_SK { get; set; }

        public int? USR_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public int? GEN { get; set; }

        /// <summary>
        /// AGE and WEEK are non-nullable and read 0 when unset, while GEN and the counts stay null.
        /// </summary>
        public int AGE { get; set; }

        public int WEEK { get; set; }

        public int? BALANCE_QTY { get; set; }

        public int? NEW_ARRV_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        public int? HSG_DST { get; set; }

        public int? RECIVE_QTY { get; set; }

        public string HSG_FORM { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? SALE_TOT { get; set; }

        public int? NET_QTY { get; set; }

        public int? DIED_1_BRT { get; set; }

        public int? DIED_2_COCH { get; set; }

        public int? DIED_3_DRRHA { get; set; }

        public int? DIED_4_LEG { get; set; }

        public int? DIED_5_SKIN { get; set; }

        /// <summary>
        /// Suffixes differ from V_RPT_HSG_NRSRY at the same numbers: 6 is SCBS here but RED there,
        /// 10 is RED here but ASCS there, and 11 is WEAK here but HER there. Match columns by full
        /// name, not by number.
        /// </summary>
        public int? DIED_6_SCBS { get; set; }

        public int? DIED_7_TET { get; set; }

        public int? DIED_8_SLIM { get; set; }

        public int? DIED_9_JNDCE { get; set; }

        public int? DIED_10_RED { get; set; }

        public int? DIED_11_WEAK { get; set; }

        public int? DIED_12_OTHR { get; set; }

        /// <summary>
        /// The DSCRD_ columns repeat the DIED_ suffixes in the same order, from 1_BRT through
        /// 12_OTHR.
        /// </summary>
        public int? DSCRD_1_BRT { get; set; }

        public int? DSCRD_2_COCH { get; set; }

        public int? DSCRD_3_DRRHA { get; set; }

        public int? DSCRD_4_LEG { get; set; }

        public int? DSCRD_5_SKIN { get; set; }

        public int? DSCRD_6_SCBS { get; set; }

        public int? DSCRD_7_TET { get; set; }

        public int? DSCRD_8_SLIM { get; set; }

        public int? DSCRD_9_JNDCE { get; set; }

        public int? DSCRD_10_RED { get; set; }

        public int? DSCRD_11_WEAK { get; set; }

        public int? DSCRD_12_OTHR { get; set; }

        public int? CAUS_1 { get; set; }

        public int? CAUS_2 { get; set; }

        public int? CAUS_3 { get; set; }

        public int? CAUS_4 { get; set; }

        /// <summary>
        /// CAUS_1 to CAUS_5 are nullable ints; with lifted addition, CAUS_1 = 2 and CAUS_2 = null
        /// sum to null.
        /// </summary>
        public int? CAUS_5 { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
