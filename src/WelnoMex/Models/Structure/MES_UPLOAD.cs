using System;

namespace WelnoMex.Models.Structure
{
    /// <summary>
    /// One message row of an Excel upload's check, shown to the user: ACTION "N" is a refused row (or
    /// file), a single "Y" row says the sheet was staged.
    /// </summary>
    public class MES_UPLOAD
    {
        /// <summary>
        /// Row number of the sheet (ลำดับ), "1" or "-" when the message is not about one row.
        /// </summary>
        public string BRDR_NO { get; set; }
        public string BRDR_ID { get; set; }
        public Nullable<System.DateTime> REV_DATE { get; set; }
        public string ACTION { get; set; }
        public string REMARK { get; set; }
    }
}
