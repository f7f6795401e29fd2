namespace WelnoMex.Areas.Costing.Models
{
    using System;
    
    /// <summary>
    /// Direct labour, overhead and logistics cost of one site on one cost date, summed over its houses.
    /// </summary>
    public class V_COSTING_DR_OH_LG
    {
        /// <summary>
        /// Site and cost date joined into one string key.
        /// </summary>
        public string UK_KEY { get; set; }
        public string SITE_ID { get; set; }
        /// <summary>
        /// The cost date as text yyyy-MM-dd.
        /// </summary>
        public string COST_DT { get; set; }
        public Nullable<decimal> DRC_LBOR_COST { get; set; }
        public Nullable<decimal> OVHD_COST { get; set; }
        public Nullable<decimal> LGST_COST { get; set; }
        /// <summary>
        /// Labour, overhead and logistics together; a missing figure counts as zero.
        /// </summary>
        public Nullable<decimal> TOT_COST { get; set; }
    }
}
