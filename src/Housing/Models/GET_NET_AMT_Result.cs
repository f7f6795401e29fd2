/*
 * Carries a single nullable integer, NET_AMT, and nothing else.
 */
namespace WelnoMex.Areas.Housing.Models
{
    public class GET_NET_AMT_Result
    {
        public int? NET_AMT { get; set; }
    }

}
