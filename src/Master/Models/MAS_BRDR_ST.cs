/*
 * Entity for the MAS_BRDR_ST set: an integer ST code with a description, a group and a validity
 * window.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_BRDR_ST
    {
        public int BRDR_ST_SK { get; set; }
        public int ST { get; set; }
        public string DES { get; set; }
        public string ST_GRP { get; set; }
        public System.DateTime STRT_DT { get; set; }
        /// <summary>
        /// Because END_DT is nullable, a LINQ to Entities filter such as END_DT &gt; today is false
        /// for rows where END_DT is null. Open-ended rows therefore need an explicit null check.
        /// </summary>
        public Nullable<System.DateTime> END_DT { get; set; }
    }
}
