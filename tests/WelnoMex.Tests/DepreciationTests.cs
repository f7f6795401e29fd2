/*
 * Tests of the breeder depreciation list under Depreciation/DPC. NewBreeder writes a fresh PS
 * breeder straight into mas_brdr_all. Save posts one depreciation row for it as JSON to
 * CALDPCDT01_INSERT, and Search reads rows back from CALDPCDT01_SELECT. Status N covers breeders
 * with no saved depreciation and those saved today; status A covers those saved on an earlier day.
 */
using System;
using System.Linq;
using Npgsql;
using Xunit;

namespace WelnoMex.Tests
{
    public class DepreciationTests
    {
        readonly Site site = new Site().SignIn();

        /// <summary>A new PS breeder at S02-B1 (farrowing), received 2024-03-15; returns its id.</summary>
        static string NewBreeder()
        {
            // T plus seven hex digits; the breeder's depreciation code is PS followed by this id.
            var id = "T" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_id_used, brdr_tp, gnd, dt_rcvd, st, site_id_orig, hsg_id_orig, crt_dt) " +
                       "VALUES (@p0, @p0, 'PS', 'F', '2024-03-15', 'A', 'S02', 'S02-B1', now())", id);
            return id;
        }

        dynamic[] Search(params (string, string)[] fields) =>
            ((object[])Site.Parse(site.Post("Depreciation/DPC/CALDPCDT01_SELECT", fields))["data"]).Cast<dynamic>().ToArray();

        /// <summary>
        /// With cost 12000 and scrap 2000, the net of 10000 over 1096 days is 9.12408..., rounded
        /// to 9.1241, and over 1826 days 5.4765. 100 book days give a book value of 12000 - 912.41
        /// = 11087.59. The answer must be an empty JSON string.
        /// </summary>
        void Save(string id, decimal cost, decimal scrap, int bookDays) =>
            Assert.Equal("\"\"", site.PostJson("Depreciation/DPC/CALDPCDT01_INSERT", new
            {
                BRDR_DPRC = new[] { new {
                    BRDR_ID = id, BRDR_DPRC_CODE = "PS" + id, COST_AMT = cost, SCRP_VAL = scrap, COST_RP_TOT = cost, NET_VAL = cost - scrap,
                    DT = "2024-03-15", NO_OF_YR_FOR_DPRC_1 = 3, TOT_DAY_AMT_DPRC_1 = 1096, DPRC_RATE_PER_DAY_1 = Math.Round((cost - scrap) / 1096, 4),
                    LAST_DAY_DPRC_1 = "2027-03-14", NO_OF_YEAR_FOR_DPRC_2 = 5, TOT_DAY_AMT_DPRC_2 = 1826, DPRC_RATE_PER_DAY_2 = Math.Round((cost - scrap) / 1826, 4),
                    LAST_DAY_DPRC_2 = "2029-03-14", BOOK_VAL = cost - Math.Round((cost - scrap) / 1096 * bookDays, 2), TOT_DAY_OF_BOOK_VAL = bookDays } }
            }));

        [Fact]
        public void HomeLinksTheListWhoseFiltersOfferTheBreeder()
        {
            var id = NewBreeder();
            Assert.Contains("/Depreciation/DPC/CALDPCDT01", site.Get("Depreciation/Home/Index"));
            // Status N is preselected in the filter, and the unsaved breeder's code is offered
            // among the options.
            var page = site.Get("Depreciation/DPC/CALDPCDT01?searchStatus=N");
            Assert.Contains("<option>PS" + id + "</option>", page);
            Assert.Contains("<option value=\"N\" selected=\"selected\">", page);
        }

        [Fact]
        public void SearchFindsTheBreederByEveryFilterAndNotByAnotherHouseType()
        {
            var id = NewBreeder();
            // With every filter set to match the new breeder it is still found once and unsaved:
            // ST N, three years and no cost.
            var rows = Search(("searchDocNo", "DPC-S02-202403"), ("searchSiteId", "S02"), ("searchHousingTypeCode", "B"), ("searchBreeder", id),
                ("searchType", "PS"), ("searchFromBrdrId", "PS" + id), ("searchToBrdrId", "PS" + id), ("searchStatus", "ALL"));
            var row = Assert.Single(rows);
            Assert.Equal("PS" + id, row["BRDR_DPRC_CODE"]);
            Assert.Equal("N", row["ST"]);
            Assert.Equal(3, row["YEAR_QTY"]);
            Assert.Null(row["COST_AMT"]);
            // Type B found the breeder above; type A finds nothing.
            Assert.Empty(Search(("searchBreeder", id), ("searchHousingTypeCode", "A")));
        }

        [Fact]
        public void SaveInsertsTheDepreciationAndSavingAgainUpdatesIt()
        {
            var id = NewBreeder();
            Save(id, 12000m, 2000m, 100);
            var first = Assert.Single(Search(("searchBreeder", id)));
            Assert.Equal("A", first["ST"]);
            Assert.Equal(12000m, first["COST_AMT"]);
            // (12000 - 2000) / 1096 = 9.12408..., kept to four places.
            Assert.Equal(9.1241m, first["DPRC_P_DAY"]);
            Assert.Equal(1096, first["DAY_QTY"]);

            Save(id, 15000m, 3000m, 200);
            var second = Assert.Single(Search(("searchBreeder", id)));
            // The same key after the second save shows it updated the row instead of adding one.
            Assert.Equal(first["BRDR_DPRC_SK"], second["BRDR_DPRC_SK"]);
            Assert.Equal(15000m, second["COST_AMT"]);
            Assert.Equal(3000m, second["SCRP_VAL"]);
            Assert.Equal(200, second["BOOK_DT_QTY"]);
            // The total replacement cost is in no list: read from its table.
            using (var c = new NpgsqlConnection(Db.ConnectionString))
            using (var cmd = new NpgsqlCommand("SELECT cost_rp_tot FROM brdr_dprc WHERE brdr_id = @p0", c))
            {
                cmd.Parameters.AddWithValue("p0", id);
                c.Open();
                // Npgsql returns the numeric column as a decimal: 15000 from the second save.
                Assert.Equal(15000m, cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void StatusNListsUnsavedAndTodaysSavedBreedersWithinTheOtherFilters()
        {
            var saved = NewBreeder();
            var unsaved = NewBreeder();
            Save(saved, 12000m, 2000m, 100);
            // Under status N the unsaved breeder shows as N and the one saved today as A; status A
            // leaves out the one saved today.
            Assert.Equal("N", Assert.Single(Search(("searchBreeder", unsaved), ("searchStatus", "N")))["ST"]);
            Assert.Equal("A", Assert.Single(Search(("searchBreeder", saved), ("searchStatus", "N")))["ST"]);
            Assert.Empty(Search(("searchBreeder", saved), ("searchStatus", "A")));
        }

        [Fact]
        public void StatusAListsOnlyBreedersSavedBeforeToday()
        {
            var id = NewBreeder();
            Save(id, 12000m, 2000m, 100);
            // A save of yesterday: no job writes the save date.
            Db.Execute("UPDATE brdr_dprc SET crt_dt = crt_dt - interval '1 day' WHERE brdr_id = @p0", id);
            // Once the save date is a day back, the breeder is listed under A and no longer under
            // N.
            Assert.Equal("A", Assert.Single(Search(("searchBreeder", id), ("searchStatus", "A")))["ST"]);
            Assert.Empty(Search(("searchBreeder", id), ("searchStatus", "N")));
        }
    }
}
