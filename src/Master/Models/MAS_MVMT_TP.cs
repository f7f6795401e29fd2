/*
 * Entity for the MAS_MVMT_TP set: an integer MVMT_TP code with its description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_MVMT_TP
    {
        public int MVMT_TP_SK { get; set; }
        public int MVMT_TP { get; set; }
        public string MVMT_DESC { get; set; }
    }
}
