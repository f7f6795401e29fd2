/*
 * Plain entity with up to three cause slots, each paired with two nullable counts, reached through
 * the BRDR_FRRW_HIST DbSet; it has no behaviour of its own.
 */
using System;

namespace WelnoMex.Areas.Housing.Models
{
    public class BRDR_FRRW_HIST
    {
        /// <summary>
        /// The first, non-nullable int field is named BRDR_LOST_SK rather than after the class.
        /// </summary>
        public int BRDR_LOST_SK { get; set; }
        public Nullable<int> USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        public Nullable<System.DateTime> LOST_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        public Nullable<int> PIGLT_QTY { get; set; }
        public string CAUS_1 { get; set; }
        public Nullable<int> CAUS_1_DIE_QTY { get; set; }
        public Nullable<int> CAUS_1_DSCRD_QTY { get; set; }
        public string CAUS_2 { get; set; }
        public Nullable<int> CAUS_2_DIE_QTY { get; set; }
        public Nullable<int> CAUS_2_DSCRD_QTY { get; set; }
        public string CAUS_3 { get; set; }
        public Nullable<int> CAUS_3_DIE_QTY { get; set; }
        public Nullable<int> CAUS_3_DSCRD_QTY { get; set; }
        /// <summary>
        /// Stored as given; the class does not derive it from the cause counts.
        /// </summary>
        public Nullable<int> PIGLT_NET { get; set; }
    }
}
