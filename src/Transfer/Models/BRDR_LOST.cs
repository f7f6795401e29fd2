/*
 * Plain entity for one breeder loss, keyed by BRDR_LOST_SK, with required dates and up to three
 * cause texts.
 */
using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// A breeder's loss: LOST_TP 0 died, 1 discarded, with up to three causes.
    /// </summary>
    public class BRDR_LOST
    {
        public int BRDR_LOST_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// RCRD_DT is when the loss was entered; LOST_DT is when it happened.
        /// </summary>
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime LOST_DT { get; set; }
        /// <summary>
        /// Nullable here, while BRDR_MVMT requires its NEW_ARRV_DT.
        /// </summary>
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public string BRDR_ID { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no loss type.
        /// </summary>
        public Nullable<int> LOST_TP { get; set; }
        public string CAUS_1 { get; set; }
        public string CAUS_2 { get; set; }
        public string CAUS_3 { get; set; }
    }
}
