using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Where a breeder stands: one row per breeder, house and day it stood there.
    /// ACTV_ST: 0 current row, 1 superseded by a later day, 2 moved out to DEST_HSG_ID on DEST_HSG_DT,
    /// 3 died, 4 discarded, 5 not shown in arrival lists. MVMT_TP: 0 a housing sheet's row, 1 a transfer document's.
    /// </summary>
    public class BRDR_MVMT
    {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        /// <summary>
        /// House the breeder's piglets go to with a transfer, and how many.
        /// </summary>
        public string DEST_HSG_ID_CHILD { get; set; }
        public Nullable<int> CHILD_TOT { get; set; }
    }
}
