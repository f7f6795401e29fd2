/*
 * Entity for the MAS_ITM set, holding an item number, name, size and unit columns tied to a group
 * code, with audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_ITM
    {
        public int ITM_SK { get; set; }
        /// <summary>
        /// ITM_GRP_CODE is a string with the same name as the column in MAS_ITM_GRP, and no
        /// navigation property exists, so the group is reached only by matching the codes in a
        /// query.
        /// </summary>
        public string ITM_GRP_CODE { get; set; }
        public string ITM_NO { get; set; }
        public string ITM_NM { get; set; }
        public string SIZE { get; set; }
        public string STL { get; set; }
        public string UNIT { get; set; }
        public string PD_TP { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
