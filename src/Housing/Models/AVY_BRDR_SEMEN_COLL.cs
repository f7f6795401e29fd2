using System;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// Semen collection record. No job of this program reads or writes its columns, so only
    /// its key is declared.
    /// </summary>
    public class AVY_BRDR_SEMEN_COLL
    {
        public int AVY_BRDR_SEMEN_COLL_SK { get; set; }
    }
}
