using System;

namespace WelnoMex_Web.Controllers
{
    /// <summary>
    /// Text helpers of the delivery notes.
    /// </summary>
    public class midController
    {
        private static readonly string[] Digits = { "ศูนย์", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า" };
        private static readonly string[] Places = { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน" };

        /// <summary>
        /// An amount (a number in the current culture's format) written out in Thai words: the baht,
        /// then the satang, or "ถ้วน" when there is none. Example: 21.50 gives
        /// "ยี่สิบเอ็ดบาทห้าสิบสตางค์". The second argument is taken as the callers pass it and changes nothing.
        /// </summary>
        public string ThaiBahtText(string amount, bool x)
        {
            decimal value = Math.Round(decimal.Parse(amount), 2, MidpointRounding.AwayFromZero);
            string sign = value < 0 ? "ลบ" : "";
            value = Math.Abs(value);
            long baht = (long)Math.Truncate(value);
            int satang = (int)((value - baht) * 100);

            string text = sign + (baht == 0 ? Digits[0] : Words(baht)) + "บาท";
            return text + (satang == 0 ? "ถ้วน" : Words(satang) + "สตางค์");
        }

        /// <summary>
        /// A whole number in words, by groups of six digits joined with "ล้าน". A one in the units
        /// after a higher digit (also after "ล้าน") reads "เอ็ด", a one in the tens "สิบ" and a two in the tens "ยี่สิบ".
        /// </summary>
        private static string Words(long number)
        {
            if (number >= 1000000)
            {
                long rest = number % 1000000;
                return Words(number / 1000000) + "ล้าน" + (rest == 0 ? "" : rest == 1 ? "เอ็ด" : Words(rest));
            }
            string digits = number.ToString();
            string text = "";
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[i] - '0';
                int place = digits.Length - 1 - i;
                if (digit == 0)
                {
                    continue;
                }
                if (place == 1 && digit == 1)
                {
                    text += "สิบ";
                }
                else if (place == 1 && digit == 2)
                {
                    text += "ยี่สิบ";
                }
                else if (place == 0 && digit == 1 && digits.Length > 1)
                {
                    text += "เอ็ด";
                }
                else
                {
                    text += Digits[digit] + Places[place];
                }
            }
            return text;
        }
    }
}
