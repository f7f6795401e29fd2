/*
 * Entity for the MAS_GND set: an integer key with a GND code and its description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class MAS_GND
    {
        public int GND_SK { get; set; }
        public string GND { get; set; }
        public string GND_DESC { get; set; }
    }
}
