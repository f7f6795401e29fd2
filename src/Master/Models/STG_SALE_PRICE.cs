using System.Web;

namespace WelnoMex.Areas.Master.Models
{
    /// <summary>
    /// Staged sale price row; every field except the key is a string, so dates, price and currency
    /// arrive unparsed and need conversion before any arithmetic or date comparison.
    /// </summary>
    public class STG_SALE_PRICE
    {
        public int SALE_PRICE_SK { get; set; }
        public string JOURNAL_NM { get; set; }   // 전표명

        public string JOURNAL_NO { get; set; }   // 전표번호

        public string LINE_NO { get; set; }   // 전표항번

        public string REL { get; set; }   // 전표항목관계

        public string AC_CODE { get; set; }   // 계정(회계처리)

        public string AC_REL { get; set; }   // 계정(회계처리) 관계

        public string ITM_CODE { get; set; }   // 항목(수불자재관리)

        public string ITM_REL { get; set; }   // 항목(수불자재관리) 관계

        public string IVNT_ZS_ID { get; set; }   // 창고 존(수불자재관리)

        public string IVNT_STL_ID { get; set; }   // 창고 위치(수불자재관리)

        public string IVNT_SITE_ID { get; set; }   // 창고 현장(수불자재관리)

        /// <summary>
        /// Validity window start; paired with TO_DT as plain strings, so ordering depends on their
        /// format.
        /// </summary>
        public string FM_DT { get; set; }   // 적용 시작일

        public string TO_DT { get; set; }   // 적용 종료일

        public string UNIT_ID { get; set; }   // 단위코드

        /// <summary>
        /// Unit price held as text; parse it with care, since an empty or non-numeric value will
        /// fail conversion.
        /// </summary>
        public string AMT { get; set; }   // 단가

        public string CRN { get; set; }   // 통화코드


    }
}
