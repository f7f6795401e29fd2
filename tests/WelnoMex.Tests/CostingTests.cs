/*
 * Tests of the three cost reports under Costing/RPT. Each test writes its own hsg_cost_sum rows,
 * plus hsg_cost_dtl rows where needed, straight into the database through Db. The rows are keyed
 * by a fresh site, house or date so they meet no other rows. The test then posts the report's
 * _SELECT action and reads its data list.
 */
using System;
using System.Linq;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>The cost reports, on cost rows the tests write: no job of the program writes the housing cost tables.</summary>
    public class CostingTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test signs in on its
        /// own.
        /// </summary>
        readonly Site site = new Site().SignIn();

        /// <summary>
        /// T plus seven hex digits: an eight-character id unlikely to exist already.
        /// </summary>
        static string Unique() => "T" + Guid.NewGuid().ToString("N").Substring(0, 7);

        static void CostSum(string site, string house, string date, decimal feed, decimal labour, decimal overhead, decimal logistics) =>
            Db.Execute("INSERT INTO hsg_cost_sum (site_id, hsg_id, cost_dt, cost_feed_sm, cost_vccne_sm, drc_lbor_cost, ovhd_cost, lgst_cost) " +
                       "VALUES (@p0, @p1, @p2::timestamp, @p3, 1, @p4, @p5, @p6)", site, house, date, feed, labour, overhead, logistics);

        dynamic[] Report(string action, params (string, string)[] fields) =>
            ((object[])Site.Parse(site.Post("Costing/RPT/" + action + "_SELECT", fields))["data"]).Cast<dynamic>().ToArray();

        [Fact]
        public void StartPagesLinkTheReports()
        {
            var home = site.Get("Costing/Home/Index");
            foreach (var page in new[] { "RPTDOLDT01", "RPTCOCDT01", "RPTMONDT01" })
            {
                Assert.Contains("/Costing/RPT/" + page, home);
                Assert.Contains("name=\"searchSiteId\"", site.Get("Costing/RPT/" + page));
            }
            Assert.Contains("/Costing/Costing/Index", site.Get(""));
            Assert.Contains("/Costing/Home/Index", site.Get("Costing/Costing/Index"));
        }

        [Fact]
        public void DirectLabourReportSumsASitesHousesPerDate()
        {
            var s = Unique();
            CostSum(s, "H1", "2024-05-02", 0, 10.5m, 4, 1);
            CostSum(s, "H2", "2024-05-02", 0, 20, 6, 2);
            CostSum(s, "H1", "2024-05-03", 0, 7, 0, 0);
            // For 2024-05-02 the two houses add to labour 10.5 + 20 = 30.5, overhead 4 + 6 = 10
            // and logistics 1 + 2 = 3, for a total of 43.5. 2024-05-03 totals 7, so feed and
            // vaccine (1 per row) stay out of TOT_COST.
            var rows = Report("RPTDOLDT01", ("searchSiteId", s)).OrderBy(r => (string)r["COST_DT"]).ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal("2024-05-02", rows[0]["COST_DT"]);
            Assert.Equal(30.5m, rows[0]["DRC_LBOR_COST"]);
            Assert.Equal(10m, rows[0]["OVHD_COST"]);
            Assert.Equal(43.5m, rows[0]["TOT_COST"]);
            Assert.Equal(7m, rows[1]["TOT_COST"]);
        }

        [Fact]
        public void CostComparisonShowsAHousesCostsWithItsGroupAndItemLines()
        {
            // A date of its own on a seed house (S01-B1, Farrowing 1, cost group Farrowing).
            var date = new DateTime(2100, 1, 1).AddDays(new Random().Next(100000)).ToString("yyyy-MM-dd");
            CostSum("S01", "S01-B1", date, 100, 50, 20, 5);
            // The report's feed of 60 and vaccine of 12 come from these item lines, not from the
            // sum row's 100 and 1, while labour 50 comes from the sum row.
            Db.Execute("INSERT INTO hsg_cost_dtl (site_id, hsg_id, cost_dt, itm_nbr, cost_feed_sm, cost_vccne_sm) VALUES " +
                       "('S01', 'S01-B1', @p0::timestamp, 'F1', 60, 0), ('S01', 'S01-B1', @p0::timestamp, 'V1', 0, 12)", date);
            var row = Assert.Single(Report("RPTCOCDT01", ("searchSiteId", "S01"), ("searchHousingCode", "S01-B1"), ("searchCostGroup", "Farrowing"),
                ("searchHousingDesc", "Farrowing 1"), ("costDate", date)));
            Assert.Equal(date, row["COST_DT"]);
            Assert.Equal(60m, row["COST_FEED_SM"]);
            Assert.Equal(12m, row["COST_VCCNE_SM"]);
            Assert.Equal(50m, row["DRC_LBOR_COST"]);
            // Another cost group on the same date gives nothing, so the group filter applies.
            Assert.Empty(Report("RPTCOCDT01", ("searchCostGroup", "Nursery"), ("costDate", date)));
        }

        [Fact]
        public void MonthlyComparisonTakesTheWholeMonthOnly()
        {
            var house = Unique();
            CostSum("S01", house, "2024-05-01", 1, 1, 1, 1);
            CostSum("S01", house, "2024-05-31", 2, 1, 1, 1);
            CostSum("S01", house, "2024-06-01", 3, 1, 1, 1);
            // costDate is a month: May 1 and May 31 are in, June 1 is out.
            var rows = Report("RPTMONDT01", ("searchHousingCode", house), ("costDate", "2024-05"));
            Assert.Equal(new[] { "2024-05-01", "2024-05-31" }, rows.Select(r => (string)r["COST_DT"]).OrderBy(d => d));
        }
    }
}
