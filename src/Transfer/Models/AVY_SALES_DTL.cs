using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// One line of a sales document, numbered by SEQ within SALE_DOC_ID.
    /// </summary>
    public class AVY_SALES_DTL
    {
        public int AVY_SALE_DTL_SK { get; set; }
        public string SALE_DOC_ID { get; set; }
        public int SEQ { get; set; }
        public string BRDR_F { get; set; }
        public string GND { get; set; }
        /// <summary>
        /// Breeder sales only; pig sales leave the breeder columns empty.
        /// </summary>
        public string BRDR_ID { get; set; }
        public Nullable<int> PD_AMT { get; set; }
        public Nullable<int> PD_WGHT { get; set; }
        public Nullable<int> PD_WGHT_AV { get; set; }
        public string HSG_ID { get; set; }
    }
}
