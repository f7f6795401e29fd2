namespace WelnoMex.Models
{
    /// <summary>
    /// One row per user and site the user may work on.
    /// </summary>
    public partial class MAS_USR
    {
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
    }
}
