namespace WelnoMex.Areas.Costing.Models
{
    using System;
    
    /// <summary>
    /// Every cost of one house on one cost date, with the house's description and cost group.
    /// </summary>
    public class V_COSTING_ALL
    {
        /// <summary>
        /// Site, house and cost date joined into one string key.
        /// </summary>
        public string UK_KEY { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public string HSG_DSC { get; set; }
        public string COST_GRP { get; set; }
        public string COST_GRP_DSC { get; set; }
        /// <summary>
        /// The cost date as text yyyy-MM-dd, so that an equal date or a month prefix with LIKE matches it.
        /// </summary>
        public string COST_DT { get; set; }
        /// <summary>
        /// Feed and vaccine come from the house's item lines of that date where it has any, else from its summary.
        /// </summary>
        public Nullable<decimal> COST_FEED_SM { get; set; }
        public Nullable<decimal> COST_VCCNE_SM { get; set; }
        public Nullable<decimal> BRD_DPRC_SUM_1 { get; set; }
        public Nullable<decimal> BRD_DPRC_SUM_2 { get; set; }
        public Nullable<decimal> DRC_LBOR_COST { get; set; }
        public Nullable<decimal> OVHD_COST { get; set; }
        public Nullable<decimal> LGST_COST { get; set; }
        public Nullable<int> NET_COST_AMT { get; set; }
        public Nullable<decimal> PIG_QTY { get; set; }
        public Nullable<decimal> COST_PER_UNIT { get; set; }
    }
}
