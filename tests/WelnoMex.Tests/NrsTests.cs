/*
 * Exercises the nursery-house daily sheet and the Housing dashboard over HTTP through a signed-in
 * Site. Each test instance draws its own batch number and day, saves rows through one of the
 * Housing/NRS save actions, and then reads them back through the sheet query. Row builds every
 * stock row on that batch number, Save requires the `""` success answer, and Mine picks out the
 * one sheet row carrying the batch. Since every test keys its rows by its own number and random
 * day, the tests can share a database without clearing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// Nursery houses (Housing/NRS) and the Housing dashboard. The sheets work on S01's nursery houses S01-C1 and
    /// S01-C10 on a random day with a new batch number (GEN); the dashboard test works on S02 after year 9000.
    /// </summary>
    public class NrsTests
    {
        /// <summary>
        /// A new instance is created for each test, so every test signs in on its own.
        /// </summary>
        readonly Site site = new Site().SignIn();
        static readonly Random Rnd = new Random();
        /// <summary>
        /// This is the batch number that tells this test's rows apart from any other rows in the
        /// same house and day. It is drawn from 1 to int.MaxValue - 1.
        /// </summary>
        readonly int gen = Rnd.Next(1, int.MaxValue);
        /// <summary>
        /// The offset is up to 2,600,000 days, which is about 7,118 years, so the day falls no
        /// later than about year 8918. That keeps it before the dashboard test's days, which start
        /// at year 9000.
        /// </summary>
        readonly DateTime day = new DateTime(1800, 1, 1).AddDays(Rnd.Next(0, 2600000));

        /// <summary>
        /// Sends the date together with its time of day, to the second. The dashboard test depends
        /// on this, because it tells rows one second apart.
        /// </summary>
        static string D(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");

        Dictionary<string, object> Row(string house, DateTime txnDay, params (string, object)[] fields)
        {
            // The site is taken as the house's first three characters, so "S01-C10" gives "S01".
            // The batch defaults to this test's gen.
            var row = new Dictionary<string, object> { ["SITE_ID"] = house.Substring(0, 3), ["HSG_ID"] = house, ["TXN_DT"] = D(txnDay), ["GEN"] = gen };
            // Fields given later overwrite earlier ones, so a caller can replace GEN or any
            // default key.
            foreach (var (k, v) in fields) row[k] = v;
            return row;
        }

        /// <summary>
        /// Every save action is expected to answer with the JSON empty string. Any other body fails
        /// the test at the call that caused it.
        /// </summary>
        void Save(string action, object body) => Assert.Equal("\"\"", site.PostJson("Housing/NRS/" + action, body));

        /// <summary>
        /// Sends one searchHsgid key for each house given. With no houses the request has no house
        /// filter, and the sheet lists every house of S01.
        /// </summary>
        dynamic[] Sheet(DateTime d, params string[] houses) =>
            ((object[])Site.Parse(site.Post("Housing/NRS/HSGNRSDT01_SELECT",
                new[] { ("searchSiteid", "S01"), ("searchDate", D(d)) }.Concat(houses.Select(h => ("searchHsgid", h))).ToArray()))["data"])
            .Cast<dynamic>().ToArray();

        /// <summary>
        /// Assert.Single fails when the house has no row of this batch on the day, and also when it
        /// has more than one. So it checks both that the row is present and that a save replaced
        /// the earlier row.
        /// </summary>
        dynamic Mine(string house, DateTime d) => Assert.Single(Sheet(d, house), r => (int?)r["GEN"] == gen);

        [Fact]
        public void DashboardSumsTheNetOfEachSitesLatestDay()
        {
            // Reloads the dashboard page on each call and reads the signed integer inside the
            // element with the given id.
            Func<string, int> total = id => int.Parse(Regex.Match(site.Get("Housing/Home/Index"), "id=\"" + id + "\">(-?\\d+)<").Groups[1].Value);
            // Starts at year 9000 and adds the seconds elapsed since 2020. Each run's day is
            // therefore later than every day of earlier runs and of the sheet tests, so this
            // test's rows are the latest ones.
            var latest = new DateTime(9000, 1, 1).AddSeconds((int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds);
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S02-C1", latest, ("NEW_ARRV_QTY", 5), ("NET_AMT", 5)) } });
            // Read after the first row is saved, so `first` already includes its 5 along with the
            // other sites' figures.
            var first = total("NRS_NET_QTY");
            // Same house and timestamp but batch gen+1. Both rows fall on the latest time, so the
            // total rises by 7.
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S02-C1", latest, ("GEN", gen + 1), ("NEW_ARRV_QTY", 7), ("NET_AMT", 7)) } });
            Assert.Equal(first + 7, total("NRS_NET_QTY"));
            // A row one second later becomes the latest time. The 5 + 7 = 12 from the earlier time
            // drop out and the 3 is added, giving first + 7 - 12 + 3.
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S02-C1", latest.AddSeconds(1), ("NEW_ARRV_QTY", 3), ("NET_AMT", 3)) } });
            Assert.Equal(first + 7 - 12 + 3, total("NRS_NET_QTY"));

            // Replacement rows are written by the RPL jobs, not part of this area.
            const string rpl = "INSERT INTO txn_hsg_rplcmt (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, gnd, net_qty) VALUES (1, 'S02', 'S02-R1', @p0, now(), 'F', @p1)";
            // The replacement rows are inserted directly, with the same timestamps as the nursery
            // rows above.
            Db.Execute(rpl, latest, 4);
            var rplFirst = total("RPL_NET_QTY");
            // The later row replaces the 4 with the 6, following the same latest-time rule as the
            // nursery total.
            Db.Execute(rpl, latest.AddSeconds(1), 6);
            Assert.Equal(rplFirst - 4 + 6, total("RPL_NET_QTY"));
        }

        [Fact]
        public void SheetPageOffersTheAccessibleSitesAndTheNurseryHouses()
        {
            var page = site.Get("Housing/NRS/HSGNRSDT01?searchHsgid=S01-C10");
            Assert.Contains("<option value=\"S02\">", page);
            Assert.Contains("<option selected=\"selected\">S01-C10</option>", page);
            // S01-B1 is the house the sales tests sell weaning pigs from. Its absence shows that
            // the house list holds only nursery houses.
            Assert.DoesNotContain("S01-B1", page);
        }

        [Fact]
        public void SheetCarriesTheBatchFromTheLatestEarlierDayAndListsEveryNurseryHouseOfTheSite()
        {
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 100), ("NET_AMT", 100)) } });
            // Nine days after the receipt, no row has been saved for that day, so every figure
            // shown is carried over from the latest earlier day.
            var rows = Sheet(day.AddDays(9));
            // Distinct is needed because a house can carry several batches. The pair asserts that
            // both nursery houses of S01 are listed, and no other.
            Assert.Equal(new[] { "S01-C1", "S01-C10" }, rows.Select(r => (string)r["HSG_ID"]).Distinct().OrderBy(h => h));
            var mine = Assert.Single(rows, r => (int?)r["GEN"] == gen);
            // A null key marks the row as carried over rather than stored for this day.
            Assert.Null(mine["HSG_NRSRY_SK"]);
            Assert.Equal(100, mine["BALANCE_QTY"]);
            Assert.Equal(100, mine["NET_AMT"]);
            // The age counts the 9 days since arrival, and 9 days of age is expected to show as
            // week 1.
            Assert.Equal(9, mine["AGE"]);
            Assert.Equal(1, mine["WEEK"]);
        }

        [Fact]
        public void ReceivedArrivalsListOnlyTheSelectedHouses()
        {
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] {
                Row("S01-C1", day, ("NEW_ARRV_QTY", 30), ("NET_AMT", 30)), Row("S01-C10", day, ("NEW_ARRV_QTY", 40), ("NET_AMT", 40)) } });
            // Keeps only this batch's rows, so other tests' receipts on the same site and day do
            // not count.
            Func<(string, string)[], dynamic[]> list = f => ((object[])Site.Parse(site.Post("Housing/NRS/HSGNRSDT01_RECIVE",
                new[] { ("searchSiteid", "S01"), ("searchDate", D(day)) }.Concat(f).ToArray()))["data"]).Cast<dynamic>().Where(r => (int?)r["GEN"] == gen).ToArray();
            var c10 = Assert.Single(list(new[] { ("searchHsgid", "S01-C10") }));
            Assert.Equal(40, c10["NEW_ARRV_QTY"]);
            // An empty filter array sends no searchHsgid, and both houses' receipts come back.
            Assert.Equal(new[] { "S01-C1", "S01-C10" }, list(new (string, string)[0]).Select(r => (string)r["HSG_ID"]).OrderBy(h => h));
        }

        [Fact]
        public void WholeSaveWritesStockHealthAndClimateAndSavingAgainKeepsTheNewSales()
        {
            // Builds one whole-sheet body, changing only the sales. With sales 4 the net is 40 - 4
            // = 36, and with sales 6 it is 34.
            Func<int, object> sheet = sales => new
            {
                TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 50), ("TFR_QTY", 10), ("HSG_DST", "S01-C10"), ("SALE_TOT", sales), ("NET_AMT", 40 - sales)) },
                HSG_ALL_HLT_CHK = new[] { new { SITE_ID = "S01", HSG_ID = "S01-C1", HLT_CHK_DT = D(day), CAUS_1 = 1 } },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = "S01-C1", TXN_DT = D(day), TEMP_MNNG = 28, TEMP_EVNNG = 30, TEMP_AVG = 29, HMD_AVG = 65 } }
            };
            Save("HSGNRSDT01_INSERT", sheet(4));
            // This saves the same house and day a second time. Mine below proves that the stored
            // row was replaced rather than a second one added.
            Save("HSGNRSDT01_INSERT", sheet(6));
            var mine = Mine("S01-C1", day);
            Assert.Equal(6, mine["SALE_TOT"]);
            Assert.Equal(34, mine["NET_AMT"]);
            Assert.Equal(1, mine["CAUS_1"]);
            Assert.Equal(29, mine["TEMP_AVG"]);
            // The transfer of 10 to S01-C10 has to appear as a received row there, naming the
            // house it came from. Mine checks that the two saves left only one such row.
            var received = Mine("S01-C10", day);
            Assert.Equal(10, received["RECIVE_QTY"]);
            Assert.Equal("S01-C1", received["HSG_FORM"]);
        }

        [Fact]
        public void WholeSaveSellingOutABatchOnALaterDayEmptiesTheHouse()
        {
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 20), ("NET_AMT", 20)) } });
            Save("HSGNRSDT01_INSERT", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day.AddDays(2), ("SALE_TOT", 20), ("NET_AMT", 0)) },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = "S01-C1", TXN_DT = D(day.AddDays(2)) } } });
            // The sheet is read on the day after the sellout. The house has to show as a single
            // row with no batch, so the emptied batch is not carried forward.
            Assert.Null(Assert.Single(Sheet(day.AddDays(3), "S01-C1"))["GEN"]);
        }

        [Fact]
        public void ReceiptShowsInTheSheetAndSavingAgainUpdatesIt()
        {
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 60), ("NET_AMT", 60)) } });
            // The second receipt on the same day replaces the first, so 70 is expected and not 60
            // + 70 = 130.
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 70), ("NET_AMT", 70)) } });
            var mine = Mine("S01-C1", day);
            Assert.Equal(70, mine["NEW_ARRV_QTY"]);
            Assert.Equal(70, mine["NET_AMT"]);
        }

        [Fact]
        public void DeathsByCauseShowInTheSheet()
        {
            // Opening 50, less 2 deaths, gives the net of 48.
            Save("HSGNRSDT01_INSERT_DIE", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 50), ("DIED_3_DRRHA", 2), ("DIED_TOT", 2), ("NET_AMT", 48)) } });
            var mine = Mine("S01-C1", day);
            Assert.Equal(2, mine["DIED_3_DRRHA"]);
            Assert.Equal(2, mine["DIED_TOT"]);
            Assert.Equal(48, mine["NET_AMT"]);
        }

        [Fact]
        public void DiscardsByCauseShowInTheSheet()
        {
            Save("HSGNRSDT01_INSERT_DSC", new { TXN_HSG_NRSRY = new[] { Row("S01-C1", day, ("NEW_ARRV_QTY", 50), ("DSCRD_12_OTHR", 3), ("DSCRD_TOT", 3), ("NET_AMT", 47)) } });
            var mine = Mine("S01-C1", day);
            Assert.Equal(3, mine["DSCRD_12_OTHR"]);
            Assert.Equal(3, mine["DSCRD_TOT"]);
        }

        [Fact]
        public void HealthCheckShowsInTheSheet()
        {
            // The receipt gives the batch a row on the day. Without it Mine would find nothing to
            // hold the health check.
            Save("HSGNRSDT01_INSERT_RECEIVE", new { TXN_HSG_NRSRY = new[] { Row("S01-C10", day, ("NEW_ARRV_QTY", 20), ("NET_AMT", 20)) } });
            Save("HSGNRSDT01_INSERT_HLT", new { HSG_ALL_HLT_CHK = new[] { new { SITE_ID = "S01", HSG_ID = "S01-C10", HLT_CHK_DT = D(day), CAUS_2 = 3 } } });
            Assert.Equal(3, Mine("S01-C10", day)["CAUS_2"]);
        }

        [Fact]
        public void PageTwoOffersEverySiteAndHouse()
        {
            // The second page is searched by searchCode rather than searchHsgid. S02-B1, from
            // another site and not a nursery house, shows that every house is offered there.
            var page = site.Get("Housing/NRS/HSGNRSDT02?searchCode=S01-C10");
            Assert.Contains("<option value=\"S01-C10\" selected=\"selected\">", page);
            Assert.Contains("<option value=\"S02-B1\">", page);
        }
    }
}
