/*
 * Entity for the MAS_HSG set, holding the identifiers, type, grouping and cost-group columns of
 * one HSG row, plus audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_HSG
    {
        public int HSG_SK { get; set; }
        public string HSG_ID { get; set; }
        public string HSG_CODE { get; set; }
        public string HSG_DSC { get; set; }
        /// <summary>
        /// SITE_ID is a plain string, so finding the matching MAS_SITE row takes a query comparing
        /// it with MAS_SITE.SITE_ID, because no navigation property exists.
        /// </summary>
        public string SITE_ID { get; set; }
        public string HSG_TP_CODE { get; set; }
        public string HSG_TP_NM { get; set; }
        public string ZON { get; set; }
        /// <summary>
        /// SEQ is a string, so ordering by it is textual. For example, "10" sorts before "9" unless
        /// the values are padded.
        /// </summary>
        public string SEQ { get; set; }
        public string COST_GRP { get; set; }
        public string COST_GRP_DSC { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }
}
