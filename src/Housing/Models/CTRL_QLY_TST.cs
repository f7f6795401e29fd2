/*
 * Plain entity whose test type, name and FLAG are strings, with a required activation date and a
 * DbSet on the context.
 */
using System;

namespace WelnoMex.Areas.Housing.Models
{
    public class CTRL_QLY_TST
    {
        public int CTRL_QLY_TST_SK { get; set; }
        public int QLY_TST_ID { get; set; }
        public string QLY_TST_TP { get; set; }
        public string QLY_TST_NM { get; set; }
        public string LOST_TP_ID { get; set; }
        /// <summary>
        /// STRT and END are strings, not numbers.
        /// </summary>
        public string STRT { get; set; }
        public string END { get; set; }
        public string FLAG { get; set; }
        public System.DateTime ACTV_DT { get; set; }
    }
}
