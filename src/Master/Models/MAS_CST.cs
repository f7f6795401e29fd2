/*
 * Entity for the MAS_CST set, holding one party's identity, contact, grouping, tax, payment and
 * delivery settings, plus audit fields. Almost everything is a string, and nothing in the class
 * validates length, format or required-ness, so those rules rest with whatever writes the rows.
 * The class has no navigation properties, so related rows such as those in MAS_CST_ADR must be
 * fetched by a separate query.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_CST
    {
        public int CST_SK { get; set; }
        /// <summary>
        /// AC_NBR and YOUR_AC_NBR are both strings, so matches against them are exact text
        /// comparisons and leading zeros or spaces matter.
        /// </summary>
        public string AC_NBR { get; set; }
        public string YOUR_AC_NBR { get; set; }
        public string PTY_TP { get; set; }
        public string NM { get; set; }
        public string NM_ALS { get; set; }
        public string PSN_TTL { get; set; }
        public string FRST_NM { get; set; }
        public string LAST_NM { get; set; }
        public string DSPL_AS { get; set; }
        public string CS_GRP { get; set; }
        public string CS_CL_GRP { get; set; }
        public string LNG_ID { get; set; }
        public string PH_NM { get; set; }
        public string PH { get; set; }
        public string TEL_FAX_NM { get; set; }
        public string TEL_FAX { get; set; }
        public string EMAIL_NM { get; set; }
        public string EMAIL { get; set; }
        public string LINE_OF_BSN_ID { get; set; }
        public string CCY { get; set; }
        /// <summary>
        /// A nullable int holds whole numbers only and is null when unset. A LINQ to Entities
        /// filter such as CR_MAX &gt; 0 therefore excludes null rows.
        /// </summary>
        public Nullable<int> CR_MAX { get; set; }
        public string TAX_GRP { get; set; }
        public string PRC_GRP { get; set; }
        public string LINE_DISC { get; set; }
        public string VAT_NBR { get; set; }
        public string PYMT_TERM_ID { get; set; }
        public string PYMT_MODE { get; set; }
        public string BNK_AC { get; set; }
        public string TAX_WHLD_CLC { get; set; }
        public string TAX_WHLD_GRP { get; set; }
        public string DLV_MODE { get; set; }
        public string DFLT_DIM_STR { get; set; }
        /// <summary>
        /// Only the creation pair is required, so a freshly built instance carries 0 and
        /// DateTime.MinValue here unless they are assigned.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
