using System;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Company name and address block of the printed reports, one row per site (key SITE_ID).
    /// </summary>
    public class V_RPT_COM_ADR
    {
        public string SITE_ID { get; set; }
        public string CO_NM_TH { get; set; }
        public string CO_NM_EN { get; set; }
        public string ADR { get; set; }
    }
}
