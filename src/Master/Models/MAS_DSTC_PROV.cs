/*
 * Entity for the MAS_DSTC_PROV set: an integer key with three string columns and no audit fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_DSTC_PROV
    {
        /// <summary>
        /// This is the only value-type property, so each string column may hold null.
        /// </summary>
        public int DSTC_PROV_SK { get; set; }
        public string CNTY_ID { get; set; }
        public string DSTC_PROV { get; set; }
        public string DSTC_PROV_LONG { get; set; }
    }
}
