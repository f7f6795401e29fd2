/*
 * Entity for the MAS_LOST_TP set, holding an id, a description, an integer STATUS and a start and
 * optional end date, with audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_LOST_TP
    {
        public int LOST_TP_SK { get; set; }
        public string LOST_TP_ID { get; set; }
        public string LOST_TP_DSC { get; set; }
        public int STATUS { get; set; }
        /// <summary>
        /// STRT_DT is required while END_DT may be null. Date-range filters therefore have to treat
        /// a null END_DT explicitly, or those rows drop out of comparisons.
        /// </summary>
        public System.DateTime STRT_DT { get; set; }
        public Nullable<System.DateTime> END_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
