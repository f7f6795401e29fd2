/*
 * Holds one report row as flat auto-properties with no logic: quantity totals, twelve numbered
 * DIED_ and DSCRD_ columns, five CAUS_ columns, and TEMP_ and HMD_ readings.
 */
using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    public class V_RPT_HSG_NRSRY
    {
        public string UK_KEY { get; set; }

        public int? HSG_NRSRY_SK { get; set; }

        /// <summary>
        /// This property is named USER_ID, unlike USR_ID on the other report classes, so shared
        /// code cannot read it under one property name.
        /// </summary>
        public int? USER_ID { get; set; }

        public string SITE_ID { get; set; }

        public string HSG_ID { get; set; }

        public DateTime? TXN_DT { get; set; }

        public DateTime? RCRD_DT { get; set; }

        public int? GEN { get; set; }

        /// <summary>
        /// AGE and WEEK are plain int, so an unset row reports 0 rather than null, unlike GEN and
        /// the quantity columns.
        /// </summary>
        public int AGE { get; set; }

        public int WEEK { get; set; }

        public int? BALANCE_QTY { get; set; }

        public int? NEW_ARRV_QTY { get; set; }

        public int? TFR_QTY { get; set; }

        /// <summary>
        /// HSG_DST is a string here but int? on V_RPT_HSG_PGGRY, so values moving between the two
        /// classes need parsing, for example with int.TryParse.
        /// </summary>
        public string HSG_DST { get; set; }

        public int? RECIVE_QTY { get; set; }

        public string HSG_FORM { get; set; }

        public int? DIED_TOT { get; set; }

        public int? DSCRD_TOT { get; set; }

        public int? SALE_TOT { get; set; }

        /// <summary>
        /// The total here is NET_AMT, where V_RPT_HSG_PGGRY uses NET_QTY.
        /// </summary>
        public int? NET_AMT { get; set; }

        /// <summary>
        /// DIED_n and DSCRD_n share the same twelve suffixes in the same order, so DIED_6_RED pairs
        /// with DSCRD_6_RED.
        /// </summary>
        public int? DIED_1_BRT { get; set; }

        public int? DIED_2_COCH { get; set; }

        public int? DIED_3_DRRHA { get; set; }

        public int? DIED_4_LEG { get; set; }

        public int? DIED_5_SKIN { get; set; }

        public int? DIED_6_RED { get; set; }

        public int? DIED_7_TET { get; set; }

        public int? DIED_8_SLIM { get; set; }

        public int? DIED_9_JNDCE { get; set; }

        public int? DIED_10_ASCS { get; set; }

        public int? DIED_11_HER { get; set; }

        public int? DIED_12_OTHR { get; set; }

        public int? DSCRD_1_BRT { get; set; }

        public int? DSCRD_2_COCH { get; set; }

        public int? DSCRD_3_DRRHA { get; set; }

        public int? DSCRD_4_LEG { get; set; }

        public int? DSCRD_5_SKIN { get; set; }

        public int? DSCRD_6_RED { get; set; }

        public int? DSCRD_7_TET { get; set; }

        public int? DSCRD_8_SLIM { get; set; }

        public int? DSCRD_9_JNDCE { get; set; }

        public int? DSCRD_10_ASCS { get; set; }

        public int? DSCRD_11_HER { get; set; }

        public int? DSCRD_12_OTHR { get; set; }

        /// <summary>
        /// CAUS_1 to CAUS_5 are int? here, while V_HSGRPLDT01_BRDR_LOST stores its CAUS_ columns as
        /// strings.
        /// </summary>
        public int? CAUS_1 { get; set; }

        public int? CAUS_2 { get; set; }

        public int? CAUS_3 { get; set; }

        public int? CAUS_4 { get; set; }

        public int? CAUS_5 { get; set; }

        public int? TEMP_MNNG { get; set; }

        public int? TEMP_EVNNG { get; set; }

        public int? TEMP_AVG { get; set; }

        public int? HMD_MNNG { get; set; }

        public int? HMD_EVNNG { get; set; }

        public int? HMD_AVG { get; set; }
    }
}
