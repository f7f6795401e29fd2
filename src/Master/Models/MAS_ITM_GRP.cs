/*
 * Entity for the MAS_ITM_GRP set: a code and a description with audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_ITM_GRP
    {
        public int ITM_GRP_SK { get; set; }
        /// <summary>
        /// Because this is a string, code comparisons are exact text matches.
        /// </summary>
        public string ITM_GRP_CODE { get; set; }
        public string ITM_GRP_DESC { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
