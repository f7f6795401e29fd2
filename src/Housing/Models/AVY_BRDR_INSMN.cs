using System;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// One insemination of a sow (BRDR_FML_ID) by a boar (BRDR_ML_ID) in a mating house.
    /// BRDR_ST is 6 when recorded; a status change sets 7, 8 or 9 and BRDR_ST_CHG_DATE.
    /// </summary>
    public class AVY_BRDR_INSMN
    {
        public int AVY_BRDR_INSMN_SK { get; set; }
        public int AVY_BRDR_INSMN_ID { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime INSMN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        public Nullable<int> GGP_F { get; set; }
        public string BRDR_ML_ID { get; set; }
        public Nullable<int> BRDR_ST { get; set; }
        public Nullable<System.DateTime> BRDR_ST_CHG_DATE { get; set; }
    }
}
