/*
 * Each test tags its rows with a random house id, writes them with Days or a direct insert, then
 * calls the report or sheet actions through its own signed-in site and checks the parsed JSON or
 * the returned HTML. The report figures follow from the three fixed days that Days writes, so
 * changing those days moves the expected counts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// The housing reports (on daily-table rows the tests write), the quality-test sheet and the male-breeder list.
    /// Each test works on a house id of its own.
    /// </summary>
    public class HousingReportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test signs in on a session of its
        /// own.
        /// </summary>
        readonly Site site = new Site().SignIn();

        /// <summary>
        /// T plus the first seven hex digits of a new GUID, eight characters in all; being random,
        /// it keeps one test's rows out of another test's results.
        /// </summary>
        static string Unique() => "T" + Guid.NewGuid().ToString("N").Substring(0, 7);

        /// <summary>Three days of one house's stock in a daily table: 5, 7, 9 at its end.</summary>
        static void Days(string table, string userColumn, string netColumn, string house)
        {
            // The third day follows the second after a gap, so a range ending inside the gap holds
            // only the middle day. The table and column names are arguments because the daily
            // tables spell their user and net columns differently.
            foreach (var (day, net) in new[] { ("2024-03-01", 5), ("2024-03-02", 7), ("2024-03-05", 9) })
                Db.Execute($"INSERT INTO {table} ({userColumn}, site_id, hsg_id, txn_dt, rcrd_dt, {netColumn}) " +
                           "VALUES (1, 'S01', @p0, @p1::timestamp, now(), @p2)", house, day, net);
        }

        /// <summary>
        /// Each case gives the report code, its daily table, that table's user and net columns, and
        /// the report's name for the opening balance, which is BALANCE_QT for two of them.
        /// </summary>
        [Theory]
        [InlineData("RPL", "txn_hsg_rplcmt", "usr_id", "NET_QTY", "BALANCE_QTY")]
        [InlineData("BRM", "txn_hsg_brdr_m", "usr_id", "NET_QTY", "BALANCE_QTY")]
        [InlineData("MAT", "txn_hsg_mate", "usr_id", "NET_QTY", "BALANCE_QTY")]
        [InlineData("FRR", "txn_hsg_frrw", "usr_id", "NET_QTY", "BALANCE_QT")]
        [InlineData("BRN", "txn_hsg_brdr_nrsry", "usr_id", "NET_QTY", "BALANCE_QT")]
        [InlineData("NRS", "txn_hsg_nrsry", "user_id", "NET_AMT", "BALANCE_QTY")]
        [InlineData("PGG", "txn_hsg_pggry", "usr_id", "NET_QTY", "BALANCE_QTY")]
        public void ReportSearchShowsTheHousesDaysInTheRangeWithTheirOpeningBalance(string report, string table, string userColumn, string net, string balance)
        {
            var house = Unique();
            Days(table, userColumn, net, house);
            // The range covers the second day and the gap only, so exactly one row comes back: net
            // 7 from the second day, and opening balance 5, the net of the first day, which lies
            // before the range.
            var json = site.Post("Housing/RPT/" + report + "RPTDT01_SELECT", ("searchSiteId", "S01"), ("searchHousingId", house),
                ("searchDateFrom", "2024-03-02"), ("searchDateTo", "2024-03-04"));
            dynamic row = Assert.Single((object[])Site.Parse(json)["data"]);
            Assert.Equal(house, row["HSG_ID"]);
            Assert.Equal(7, row[net]);
            Assert.Equal(5, row[balance]);
        }

        [Fact]
        public async Task NurseryExportHoldsTheRangesRowsAndTheSiteName()
        {
            Assert.Contains("S01-C1", site.Get("Housing/RPT/GET_HOUSING?HSGTypeCode=C"));
            Assert.Contains("name=\"searchHousingId\"", site.Get("Housing/RPT/HSGRPTDT01"));
            var house = Unique();
            Days("txn_hsg_nrsry", "user_id", "net_amt", house);
            // A range from the second to the fifth day holds two of the three days, so the house
            // id cell must appear twice.
            var r = site.GetResponse("Housing/RPT/NRSRPT01/EXCEL?searchSiteId=S01&searchHousingId=" + house +
                                     "&searchDateFrom=2024-03-02&searchDateTo=2024-03-05");
            var html = await r.Content.ReadAsStringAsync();
            Assert.True(r.IsSuccessStatusCode, html);
            Assert.Equal("text/html", r.Content.Headers.ContentType.MediaType);
            // Splitting on the cell text gives one piece more than the number of its occurrences.
            Assert.Equal(2, html.Split(new[] { "<td>" + house + "</td>" }, StringSplitOptions.None).Length - 1);
            var parameter = html.Substring(html.IndexOf("<h2>Parameter</h2>"));
            Assert.Contains("&#3615;&#3634;&#3619;&#3660;&#3617; 1", parameter);
            // With no dates the export holds all three days.
            r = site.GetResponse("Housing/RPT/NRSRPT01/EXCEL?searchSiteId=S01&searchHousingId=" + house);
            html = await r.Content.ReadAsStringAsync();
            Assert.True(r.IsSuccessStatusCode, html);
            Assert.Equal(3, html.Split(new[] { "<td>" + house + "</td>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void QualityTestSheetKeepsEveryValueWhenSavedAndSavedAgain()
        {
            Assert.Contains("PD0142", site.Get("Housing/TST/QLYTSTDT01"));
            var house = Unique();
            // This select answers under Data with a capital D, unlike the reports' data, and must
            // return exactly one row for the house and day.
            dynamic Load() => Assert.Single((object[])Site.Parse(site.Post("Housing/TST/QLYTSTDT01_SELECT", ("typeSelect", "PD0142"),
                ("siteId", "S01"), ("housingId", house), ("testDate", "2024-05-01")))["Data"]);
            // Before any save, the row still comes back, but with a null key.
            Assert.Null(Load()["AVY_QLY_TST_PGGRY_SK"]);
            // Saving twice, the second time with 70 in place of 7, must update the one row: Load
            // still finds a single row, and it holds 70.
            foreach (var last in new[] { 7, 70 })
                site.PostJson("Housing/TST/QLYTSTDT01_INSERT", new
                {
                    AVY_QLY_TST_PGGRY = new[] { new { SITE_ID = "S01", HSG_ID = house, QLY_TST_TP = "PD0142", DT_QLY_TST = "2024-05-01",
                        WK = "18", WGHT_RNG_AMT_1 = 1, WGHT_RNG_AMT_7 = last, NET_TOT_AMT = last, ABRM_TP_AMT_12 = 12, ABRM_TP_AMT_13 = 13,
                        ABRM_TP_AMT_14 = 14, ABRM_TP_TOT_AMT = 3, REM = "ok" } }
                });
            var row = Load();
            Assert.NotNull(row["AVY_QLY_TST_PGGRY_SK"]);
            Assert.Equal(new object[] { "18", 1, 70, 70, 12, 13, 14, 3, "ok" }, new[] { row["WK"], row["WGHT_RNG_AMT_1"], row["WGHT_RNG_AMT_7"],
                row["NET_TOT_AMT"], row["ABRM_TP_AMT_12"], row["ABRM_TP_AMT_13"], row["ABRM_TP_AMT_14"], row["ABRM_TP_TOT_AMT"], row["REM"] });
        }

        [Fact]
        public void MaleBreederListHoldsTheChosenSitesHousesAndDay()
        {
            Assert.Contains("name=\"searchDate\"", site.Get("Housing/BRD/HSGBRDDT01"));
            var house = Unique();
            Days("txn_hsg_brdr_m", "usr_id", "net_qty", house);
            Db.Execute("INSERT INTO txn_hsg_brdr_m (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, net_qty) VALUES (1, 'S02', @p0, '2024-03-02', now(), 3)", house);
            // searchHousingId is posted twice, once with the test's house and once with S01-A1;
            // the S02 row and the S01 rows of other days must be left out, so the one row is the
            // second day's, with net 7.
            var rows = ((object[])Site.Parse(site.Post("Housing/BRD/HSGBRDDT01_SELECT", ("searchSiteId", "S01"),
                ("searchHousingId", house), ("searchHousingId", "S01-A1"), ("searchDate", "2024-03-02")))["data"]).Cast<dynamic>().ToArray();
            var row = Assert.Single(rows);
            Assert.Equal(7, row["NET_QTY"]);
        }
    }
}
