using System;
using System.Web;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// Monthly housing ledger row for one site and unit.
    /// </summary>
    public class TXN_HSG_BRDR
    {
        public int HSG_BRDR_SK { get; set; }     // 주택 출입 대장 마스터

        public int USR_ID { get; set; }     // 사용자ID

        public string SITE_ID { get; set; }     // 육해상 현장코드

        public string HSG_ID { get; set; }     // 가구코드

        public DateTime TXN_DT { get; set; }     // 거래일자

        public DateTime RCRD_DT { get; set; }     // 기준일자

        public string BRDR_TP { get; set; }     // 출입구분

        /// <summary>
        /// Nullable counts and date mean a missing entry stays null rather than zero; treat null
        /// explicitly when summing.
        /// </summary>
        public DateTime? NEW_ARRV_DT { get; set; }     // 신규입주

        public int? NEW_ARRV_AMT { get; set; }

        public int? TFR_AMT { get; set; }     // 이전분

        public int? RCV_AMT { get; set; }     // 인수분

        public int? DIED_TOT { get; set; }     // 철거분

        public int? DSCRD_TOT { get; set; }     // 망실분

        public int? BRDR_SALE_TOT { get; set; }     // 가구매각수

        /// <summary>
        /// Month-end running total, stored rather than derived from the movement fields.
        /// </summary>
        public int? NET_AMT { get; set; }     // 당월말누계


    }
}
