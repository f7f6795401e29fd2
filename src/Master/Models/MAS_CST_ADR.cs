/*
 * Entity for the MAS_CST_ADR set, holding address parts as separate string columns with audit
 * fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_CST_ADR
    {
        public int CST_ADR_SK { get; set; }
        /// <summary>
        /// This is a plain string with no navigation property, so EF does not relate an address row
        /// to any other entity. Linking rows means matching this text in a query.
        /// </summary>
        public string CS_AC_NBR { get; set; }
        public string ADR_NM { get; set; }
        public string LO_RL { get; set; }
        public string CTY_RGON { get; set; }
        public string STR { get; set; }
        public string CITY { get; set; }
        public string CNTY { get; set; }
        public string STE { get; set; }
        public string ZIP_CODE { get; set; }
        public string BLD_CMPM { get; set; }
        public string STR_NBR { get; set; }
        /// <summary>
        /// The creation pair is non-nullable and the update pair is nullable.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
