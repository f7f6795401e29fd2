using System;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// Semen dose stock record. No job of this program reads or writes its columns, so only
    /// its key is declared.
    /// </summary>
    public class AVY_BRDR_SEMEN_PDD
    {
        public int AVY_BRDR_SEMEN_PDD_SK { get; set; }
    }
}
