/*
 * Entity for the MAS_SITE set, holding site ids and names, company columns, an address, two byte
 * flags and a digit count, with audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_SITE
    {
        public int SITE_SK { get; set; }
        public string SITE_ID { get; set; }
        public string SITE_NM_TH { get; set; }
        public string SITE_NM_EN { get; set; }
        public string CO_CODE { get; set; }
        public string CO_NM { get; set; }
        public string TAX_BR { get; set; }
        public string SITE_NM_ABR { get; set; }
        public string SITE_LVL { get; set; }
        public string ADR { get; set; }
        /// <summary>
        /// Nullable&lt;byte&gt; has three states: null, 0, and any value up to 255. A check such as
        /// F_BRDR == 1 is false for null, and a null value in a condition cannot be treated as a
        /// bool without a comparison.
        /// </summary>
        public Nullable<byte> F_BRDR { get; set; }
        public Nullable<byte> F_PIG { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        /// <summary>
        /// SITE_ID_DIGITS is nullable and separate from SITE_ID, and nothing here ties the count to
        /// SITE_ID's actual length.
        /// </summary>
        public Nullable<int> SITE_ID_DIGITS { get; set; }
    }
}
