/*
 * Entity whose properties mirror the columns EF maps for the MAS_AC set, including creation and
 * update audit fields. The class is partial, so other files can add members without touching the
 * mapped properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_AC
    {
        public int AC_SK { get; set; }
        public string MAIN_AC { get; set; }
        public string NM { get; set; }
        public string MAIN_AC_TP { get; set; }
        public string MAIN_AC_CGY { get; set; }
        public string CLS { get; set; }
        /// <summary>
        /// The creation pair is non-nullable, so an instance whose creation fields are never set
        /// carries 0 and DateTime.MinValue. The update pair is nullable and stays null until it is
        /// assigned.
        /// </summary>
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
