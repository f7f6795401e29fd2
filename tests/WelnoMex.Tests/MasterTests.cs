/*
 * Drives each Master screen through AddFindEdit, which walks the add, search and edit pages and
 * their actions as a browser would, and checks the ids that add pages propose next. A screen's
 * pages share the path Master/{code}/MAS{code} with the suffixes DT01, DT02 and DT03. Each test
 * names the key field, the reply member holding the search rows, the search field, the edit and
 * the fields to save, with the unique value first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WelnoMex.Tests
{
    public class MasterTests
    {
        readonly Site site = new Site().SignIn();
        /// <summary>
        /// Eight hex digits of a new GUID, appended to the first field of each added row so that
        /// the search finds this run's row.
        /// </summary>
        readonly string u = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// One Master screen as a browser uses it: the home page links its search page; the add page saves the fields;
        /// the search page lists the first field's value and its grid finds the new row by it; the edit page shows the
        /// row and saves the edited field, and shows the change when opened again. Returns the new row's key.
        /// </summary>
        string AddFindEdit(string code, string key, string rows, string search, (string, string) edit, params (string, string)[] fields)
        {
            var page = "Master/" + code + "/MAS" + code;
            Assert.Contains("/" + page + "DT01\"", site.Get("Master/Home/Index"));
            Assert.Contains("/" + page + "DT02_INSERT\"", site.Get(page + "DT02"));
            // The reply's key member holds the new row's key, kept as text for the later lookups
            // and URLs.
            var sk = Json(site.Post(page + "DT02_INSERT", fields.Append(("CRT_USR_ID", "1")).ToArray()))[key].ToString();

            // fields[0] is the value searched for, so callers put their unique value first.
            Assert.Contains(">" + fields[0].Item2 + "<", site.Get(page + "DT01"));
            var found = (object[])Json(site.Post(page + "DT01_SELECT", (search, fields[0].Item2)))[rows];
            // Rows are matched on the key text, so the search may return other rows as well.
            Assert.Contains(found, r => ((IDictionary<string, object>)r)[key].ToString() == sk);

            Assert.Contains("name=\"" + key + "\" value=\"" + sk + "\"", site.Get(page + "DT03?" + key + "=" + sk));
            // The update posts every saved field with the edited one replaced, plus the key and
            // the updating user.
            var edited = fields.Where(f => f.Item1 != edit.Item1).Concat(new[] { edit, (key, sk), ("UDT_USR_ID", "1") });
            Assert.Equal(edit.Item2, Json(site.Post(page + "DT03_UPDATE", edited.ToArray()))[edit.Item1].ToString());
            // Reopening the edit page shows that the change was stored, not only echoed back by
            // the update reply.
            Assert.Contains("name=\"" + edit.Item1 + "\" type=\"text\" value=\"" + edit.Item2 + "\"", site.Get(page + "DT03?" + key + "=" + sk));
            return sk;
        }

        static IDictionary<string, object> Json(string json) => (IDictionary<string, object>)(object)Site.Parse(json);

        /// <summary>The id an add page proposes in the field (null when it proposes none).</summary>
        int? NextId(string code, string field)
        {
            // Takes the digits in the value of the named text input; a missing input or a
            // non-numeric value gives null.
            var m = Regex.Match(site.Get("Master/" + code + "/MAS" + code + "DT02"), "name=\"" + field + "\" type=\"text\" value=\"(\\d+)\"");
            return m.Success ? int.Parse(m.Groups[1].Value) : (int?)null;
        }

        [Fact]
        public void Accounts() =>
            AddFindEdit("ACC", "AC_SK", "selectResult", "searchAccountCode", ("NM", "N2"), ("MAIN_AC", "A" + u), ("NM", "N1"), ("CLS", "C"));

        [Fact]
        public void CustomerAddresses() =>
            AddFindEdit("ADR", "CST_ADR_SK", "selectResult", "searchAddress", ("CITY", "City2"), ("CS_AC_NBR", "C" + u), ("ADR_NM", "Home"), ("CITY", "City1"));

        [Fact]
        public void GgpBreedersAlsoByGenderAndDateOfBirth()
        {
            var sk = AddFindEdit("BGP", "BRDR_GGP_SK", "data", "searchBreederId", ("REM", "R2"), ("BRDR_ID", "B" + u), ("GND", "F"), ("DOB", "2024-01-05"), ("ADG", "1.25"), ("REM", "R1"));
            object[] Find(string gender, string dob) => (object[])Json(site.Post("Master/BGP/MASBGPDT01_SELECT",
                ("searchBreederId", "B" + u), ("searchGender", gender), ("searchDateOfbirth", dob)))["data"];
            // The saved row is F with that birth date; each later search changes one criterion,
            // gender or birth date, and must find nothing.
            Assert.Single(Find("F", "2024-01-05"));
            Assert.Empty(Find("M", ""));
            Assert.Empty(Find("ALL", "2024-01-06"));
        }

        [Fact]
        public void Companies() =>
            AddFindEdit("COM", "CO_SK", "data", "searchCompanyId", ("CO_NM_EN", "E2"), ("CO_NM_TH", "T" + u), ("CO_ID", "C" + u), ("CO_NM_EN", "E1"));

        [Fact]
        public void Customers() =>
            AddFindEdit("CST", "CST_SK", "data", "searchAccount", ("NM", "N2"), ("YOUR_AC_NBR", "Y" + u), ("AC_NBR", "A" + u), ("NM", "N1"), ("CR_MAX", "1000"));

        [Fact]
        public void CustomerDiscountsAndTheNextDiscountId()
        {
            // With no discount yet (the rows kept aside meanwhile) the add page opens and proposes 1.
            Db.Execute("CREATE TABLE dcn_keep_" + u + " AS SELECT * FROM mas_dcn_cust; DELETE FROM mas_dcn_cust");
            // The finally puts the kept rows back and drops the keep table even when the assertion
            // fails; u in the table's name keeps concurrent runs apart.
            try { Assert.Equal(1, NextId("DCN", "DCN_CUST_ID")); }
            finally { Db.Execute("INSERT INTO mas_dcn_cust SELECT * FROM dcn_keep_" + u + "; DROP TABLE dcn_keep_" + u); }
            // Once the add has used the proposed id, the next proposal must be one more.
            var id = NextId("DCN", "DCN_CUST_ID").Value;
            AddFindEdit("DCN", "DCN_CUST_SK", "SQL", "searchCaseOfDiscount", ("DCN_REM", "R2"), ("CASE_OF_DCN", "K" + u), ("DCN_CUST_ID", id.ToString()), ("TP_PIG", "1"), ("DCN_REM", "R1"));
            Assert.Equal(id + 1, NextId("DCN", "DCN_CUST_ID"));
        }

        [Fact]
        public void Departments() =>
            AddFindEdit("DEP", "DEPT_SK", "SQL", "searchDepartmentCode", ("DEPT_CODE", "X2"), ("DEPT_DESC", "D" + u), ("DEPT_CODE", "X1"));

        /// <summary>
        /// The SQL member must be present and empty; Assert.Empty throws on null.
        /// </summary>
        [Fact]
        public void SearchThatMatchesNothingFindsNoRow() =>
            Assert.Empty((object[])Json(site.Post("Master/DEP/MASDEPDT01_SELECT", ("searchDepartmentCode", "none" + u)))["SQL"]);

        [Fact]
        public void Housing() =>
            AddFindEdit("HSG", "HSG_SK", "data", "searchHousingid", ("HSG_DSC", "Dsc2"), ("HSG_ID", "H" + u), ("SITE_ID", "S01"), ("HSG_TP_CODE", "B"), ("HSG_DSC", "Dsc1"));

        [Fact]
        public void ItemGroups() =>
            AddFindEdit("ITM", "ITM_GRP_SK", "data", "searchItemDesc", ("ITM_GRP_CODE", "X2"), ("ITM_GRP_DESC", "G" + u), ("ITM_GRP_CODE", "X1"));

        [Fact]
        public void Items() =>
            AddFindEdit("ITP", "ITM_SK", "data", "searchItem", ("UNIT", "KG"), ("ITM_NM", "I" + u), ("ITM_GRP_CODE", "X1"), ("UNIT", "EA"));

        [Fact]
        public void LossTypesAndTheNextNumericId()
        {
            // "9" beside an id of two digits or more: the next id follows the greater number, not the greater string.
            var id = Math.Max(NextId("LOS", "LOST_TP_ID") ?? 0, 10);
            site.Post("Master/LOS/MASLOSDT02_INSERT", ("LOST_TP_ID", "9"), ("STRT_DT", "2024-01-01"), ("CRT_USR_ID", "1"));
            AddFindEdit("LOS", "LOST_TP_SK", "data", "searchLostTypeId", ("LOST_TP_DSC", "D2"), ("LOST_TP_ID", id.ToString()), ("LOST_TP_DSC", "D1"), ("STATUS", "1"), ("STRT_DT", "2024-01-01"));
            Assert.Equal(id + 1, NextId("LOS", "LOST_TP_ID"));
        }

        [Fact]
        public void Sites() =>
            AddFindEdit("SIT", "SITE_SK", "MAS_SITE", "searchSiteid", ("SITE_NM_EN", "E2"), ("SITE_ID", "S" + u), ("CO_CODE", "C01"), ("SITE_NM_EN", "E1"));
    }
}
