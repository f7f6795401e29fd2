/*
 * Entity for the MAS_COMPANY set, holding an id, two name columns and the standard creation and
 * update audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_COMPANY
    {
        public int CO_SK { get; set; }
        public string CO_ID { get; set; }
        public string CO_NM_TH { get; set; }
        public string CO_NM_EN { get; set; }
        /// <summary>
        /// An unset CRT_USR_ID or CRT_DT carries 0 or DateTime.MinValue, because both are
        /// non-nullable.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
