/*
 * Entity for the MAS_DEPT set, holding a department code and description with the standard
 * creation and update audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_DEPT
    {
        public int DEPT_SK { get; set; }
        public string DEPT_CODE { get; set; }
        public string DEPT_DESC { get; set; }
        /// <summary>
        /// CRT_USR_ID and CRT_DT are required value types and default to 0 and DateTime.MinValue.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
