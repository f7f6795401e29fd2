/*
 * Exercises the replacement-house sheet and its breeder-level receipt, movement and loss lists.
 * Each test gets a far random arrival day and breeders it inserts itself, so together they form a
 * batch found by the key site|house|F|arrival date. Helpers post the batch's stock rows (Txn)
 * together with breeder rows. Sheet then renders the batch's figures as a fixed comma-separated
 * string, while Movement, Losses and Ids read back which breeders are listed. Several tests save a
 * list, save it again with fewer breeders, and compare the figures with a snapshot taken
 * beforehand to show the change was reverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>Replacement houses S01-R1/R2: each test has a batch (far arrival day) and breeders of its own, and writes
    /// the receipt's sale rows itself (no sales job here).</summary>
    public class RplTests
    {
        readonly Site site = new Site().SignIn();
        const string R = "Housing/RPL/";
        static readonly Random Rnd = new Random();
        /// <summary>
        /// The order of these fields fixes the order of the Sheet string. In "3,0,1,0,0,0,2" the
        /// balance is 3, 1 is transferred and the net is 2.
        /// </summary>
        static readonly string[] Figures = { "BALANCE_QTY", "NEW_ARRV_QTY", "TFR_QTY", "RCV_QTY", "DIED_TOT", "DSCRD_TOT", "NET_QTY" };

        /// <summary>
        /// Adds up to 2,000,000 days, about 5,475 years, so two tests almost never share an arrival
        /// day and therefore almost never share a batch.
        /// </summary>
        static DateTime NewDay() => new DateTime(2100, 1, 1).AddDays(Rnd.Next(2000000));
        static string D(DateTime d) => d.ToString("yyyy-MM-dd");

        /// <summary>
        /// Each id is "T" followed by seven hex digits of a new Guid. The ids are sorted so they
        /// compare directly with Ids, which sorts the same way.
        /// </summary>
        static string[] NewBreeders(int n) => Enumerable.Range(0, n).Select(i =>
        {
            var id = "T" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_id_used, brdr_tp, gnd, crt_dt) VALUES (@p0, @p0, 'PS', 'F', now())", id);
            return id;
        }).OrderBy(id => id).ToArray();

        /// <summary>A TXN_HSG_RPLCMT row of the batch (gender F, arrived on arrv) in a house of S01 on day.</summary>
        static Dictionary<string, object> Txn(string house, DateTime arrv, DateTime day, params (string, object)[] values)
        {
            // Fixes the site to S01 and the gender to F. The house and the arrival date then
            // complete the batch key that Row matches on.
            var t = new Dictionary<string, object> { ["SITE_ID"] = "S01", ["HSG_ID"] = house, ["GND"] = "F", ["TXN_DT"] = D(day), ["NEW_ARRV_DT"] = D(arrv) };
            // Extra values can overwrite any default key. SheetsKeepToTheUsersSites relies on this
            // to switch the site.
            foreach (var (k, v) in values) t[k] = v;
            return t;
        }

        dynamic Post(string action, params (string, string)[] fields) => Site.Parse(site.Post(R + action, fields));
        /// <summary>
        /// Every check and breeder-list query is made for S01-R1, females only. The callers add the
        /// dates.
        /// </summary>
        dynamic Check(string action, params (string, string)[] fields) =>
            Post("HSGRPLDT01_" + action, new[] { ("SITE_ID", "S01"), ("HSG_ID", "S01-R1"), ("GND", "F") }.Concat(fields).ToArray());
        string Json(string action, object body) => site.PostJson(R + action, body);

        /// <summary>The batch's sheet row in a house on day (null: none), and its figures (a missing one as 0).</summary>
        dynamic Row(string house, DateTime arrv, DateTime day) =>
            ((object[])Post("HSGRPLDT01_SELECT", ("searchSiteId", "S01"), ("searchHousingId", house), ("searchDate", D(day)))["data"])
                .Cast<dynamic>().SingleOrDefault(r => r["UK_KEY"] == "S01|" + house + "|F|" + D(arrv));
        string Sheet(string house, DateTime arrv, DateTime day)
        {
            var r = Row(house, arrv, day);
            // Figures missing from the row are written as 0. A sheet without the batch gives
            // "none", which lets a test tell "no row" apart from "all zero".
            return r == null ? "none" : string.Join(",", Figures.Select(f => (object)(r[f] ?? 0)));
        }

        /// <summary>n new breeders received into S01-R1 on arrv, as the receipt saves them.</summary>
        string[] Receive(DateTime arrv, int n)
        {
            // Creates the breeders first, so their ids can be listed in the receipt's movement
            // rows.
            var ids = NewBreeders(n);
            // Saves one stock row with n new arrivals and a net of n. It also saves one movement
            // row per breeder on the arrival day, which puts them in S01-R1.
            Assert.Equal("\"\"", Json("HSGRPLDT01_RECEIVE", new
            {
                TXN_HSG_RPLCMT = new[] { Txn("S01-R1", arrv, arrv, ("NEW_ARRV_QTY", n), ("NET_QTY", n)) },
                BRDR_MVMT = ids.Select(id => new { SITE_ID = "S01", HSG_ID = "S01-R1", BRDR_ID = id, NEW_ARRV_DT = D(arrv), MVMT_DT = D(arrv) })
            }));
            return ids;
        }

        /// <summary>
        /// The answer holds "data4", the breeders that can still be listed on that day, and
        /// "brdr_info", those already moved.
        /// </summary>
        dynamic Movement(DateTime arrv, DateTime day) => Check("SELECT_BRDR_MVMT", ("MVMT_DT", D(day)), ("NEW_DT", D(arrv)));
        dynamic Losses(DateTime arrv, DateTime day) => Check("SELECT_BRDRLOST", ("LOST_DT", D(day)), ("NEW_DT", D(arrv)));
        /// <summary>
        /// Sorts the ids so the result can be compared with the sorted ids that NewBreeders and
        /// Receive return.
        /// </summary>
        static string[] Ids(dynamic list) => ((object[])list).Cast<dynamic>().Select(b => (string)b["BRDR_ID"]).OrderBy(b => b).ToArray();

        /// <summary>
        /// Sends the day's full movement list for S01-R1, with every listed breeder going to
        /// S01-R2. The first total is the source house's reduced row and the rest are destination
        /// rows. Called with no totals, Take(1) and Skip(1) are both empty, and the list alone is
        /// saved.
        /// </summary>
        void Move(DateTime arrv, DateTime day, string[] ids, params object[] totals) => Assert.Equal("\"\"", Json("HSGRPLDT01_MVMT_INSERT", new
        {
            BRDR_MVMT = ids.Select(id => new { SITE_ID = "S01", HSG_ID = "S01-R1", BRDR_ID = id, NEW_ARRV_DT = D(arrv), MVMT_DT = D(day), DEST_HSG_ID = "S01-R2" }),
            TXN_HSG_RPLCMT_REDUCE = totals.Take(1),
            TXN_HSG_RPLCMT_INCREASE = totals.Skip(1),
            BRDR_MVMT_DEL = new { SITE_ID = "S01", HSG_ID = "S01-R1", MVMT_DT = D(day), NEW_ARRV_DT = D(arrv) }
        }));

        /// <summary>
        /// The same totals are sent both as the stock rows and as the reduced rows. The loss type
        /// is echoed into CAUS_1, so "cause 1" marks a breeder lost with type 1.
        /// </summary>
        void Lose(DateTime arrv, DateTime day, (string id, int tp)[] lost, params object[] totals) => Assert.Equal("\"\"", Json("HSGRPLDT01_LOST_INSERT", new
        {
            TXN_HSG_RPLCMT = totals,
            BRDR_LOST = lost.Select(l => new { SITE_ID = "S01", HSG_ID = "S01-R1", BRDR_ID = l.id, LOST_DT = D(day), NEW_ARRV_DT = D(arrv), LOST_TP = l.tp, CAUS_1 = "cause " + l.tp }),
            TXN_HSG_RPLCMT_REDUCE = totals,
            BRDR_LOST_DEL = new { SITE_ID = "S01", HSG_ID = "S01-R1", LOST_DT = D(day), NEW_ARRV_DT = D(arrv) }
        }));

        [Fact]
        public void SheetsKeepToTheUsersSites()
        {
            // This session signs in with site S01. The test expects it to see no S02 rows and to
            // be unable to write them.
            var other = new Site().SignInOnSite("S01");
            var day = NewDay();
            var txn = Txn("S02-R1", day, day, ("NET_QTY", 4));
            txn["SITE_ID"] = "S02";
            other.PostJson(R + "HSGRPLDT01_INSERT", new { TXN_HSG_RPLCMT = new[] { txn } });
            Func<Site, string, string, object[]> rows = (s, path, field) =>
                (object[])Site.Parse(s.Post("Housing/" + path, (field, "S02"), ("searchDate", D(day))))["data"];
            // The nursery query spells its site key "searchSiteid". The other two use
            // "searchSiteId".
            foreach (var (path, field) in new[] { ("RPL/HSGRPLDT01_SELECT", "searchSiteId"), ("MAT/HSGMATDT01_SELECT", "searchSiteId"), ("NRS/HSGNRSDT01_SELECT", "searchSiteid") })
            {
                // The first session has to get S02 rows on this fresh day. That makes the empty
                // answer for the other session meaningful.
                Assert.NotEmpty(rows(site, path, field));
                Assert.Empty(rows(other, path, field));
            }
            Assert.DoesNotContain(rows(site, "RPL/HSGRPLDT01_SELECT", "searchSiteId").Cast<dynamic>(), r => r["UK_KEY"] == "S02|S02-R1|F|" + D(day));
        }

        [Fact]
        public void SheetSaveAnswersPostOnly()
        {
            var day = NewDay();
            var row = "TXN_HSG_RPLCMT[0].";
            // Sends the same fields a sheet save posts, but as a GET query string. The 404, and
            // the "none" sheet that follows, show that nothing was saved.
            Assert.Equal(HttpStatusCode.NotFound, site.GetResponse(R + "HSGRPLDT01_INSERT?" + row + "SITE_ID=S01&" + row + "HSG_ID=S01-R1&" + row + "GND=F&" +
                row + "TXN_DT=" + D(day) + "&" + row + "NEW_ARRV_DT=" + D(day) + "&" + row + "NET_QTY=4").StatusCode);
            Assert.Equal("none", Sheet("S01-R1", day, day));
        }

        [Fact]
        public void SheetSavesTheStockAndClimateAndCarriesTheBalanceToTheNextDay()
        {
            var day = NewDay();
            // The page has to offer S01-R2 and carry the requested date into its date input.
            var page = site.Get(R + "HSGRPLDT01?searchDate=" + D(day));
            Assert.Contains("<option value=\"S01-R2\">", page);
            Assert.Contains("value=\"" + D(day) + "\"", page);
            Assert.Equal("\"\"", Json("HSGRPLDT01_INSERT", new
            {
                TXN_HSG_RPLCMT = new[] { Txn("S01-R1", day, day, ("NET_QTY", 4)) },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = "S01-R1", TXN_DT = D(day), TEMP_MNNG = 20, TEMP_EVNNG = 24, TEMP_AVG = 22, HMD_MNNG = 70, HMD_EVNNG = 80, HMD_AVG = 75 } }
            }));
            // A stored row has a key and the climate figures saved with it.
            var row = Row("S01-R1", day, day);
            Assert.NotNull(row["HSG_RPLCMT_SK"]);
            Assert.Equal(22, row["TEMP_AVG"]);
            Assert.Equal("0,0,0,0,0,0,4", Sheet("S01-R1", day, day));
            // On the next day no row is stored, so the key is null, and the net of 4 is carried
            // over as the opening balance.
            var next = Row("S01-R1", day, day.AddDays(1));
            Assert.Null(next["HSG_RPLCMT_SK"]);
            Assert.Equal("4,0,0,0,0,0,4", Sheet("S01-R1", day, day.AddDays(1)));
            // A row saved for the next day keeps the carried balance of 4 and shows the new net of
            // 3.
            Assert.Equal("\"\"", Json("HSGRPLDT01_INSERT", new { TXN_HSG_RPLCMT = new[] { Txn("S01-R1", day, day.AddDays(1), ("NET_QTY", 3)) } }));
            Assert.Equal("4,0,0,0,0,0,3", Sheet("S01-R1", day, day.AddDays(1)));
        }

        [Fact]
        public void ReceiptListsTheSoldBreedersAndPutsThemInTheHouseAndTheSheet()
        {
            var sale = NewDay();
            // The arrival day is the day after the sale, to match the date the receive list is
            // asked with.
            var arrv = sale.AddDays(1);
            var ids = NewBreeders(2);
            // The sale is made by the Transfer sales job, on the number its new-document page proposes.
            var doc = System.Text.RegularExpressions.Regex.Match(site.Get("Transfer/SAL/TFRSALDT02"), "name=\"AVY_SALES_HDR.SALE_DOC_ID\" value=\"([^\"]+)\"").Groups[1].Value;
            // The sale is from S02 with product type 1, and each detail line names one breeder and
            // the house S02-R1. The Transfer answer is not checked, and the receive list below
            // shows whether the sale was stored.
            var sell = new List<(string, string)> { ("AVY_SALES_HDR.SALE_DOC_ID", doc), ("AVY_SALES_HDR.SITE_ID", "S02"), ("AVY_SALES_HDR.SALE_DT", D(sale)), ("AVY_SALES_HDR.PD_TP", "1") };
            for (var i = 0; i < ids.Length; i++)
                sell.AddRange(new[] { ("AVY_SALES_DTL[" + i + "].SALE_DOC_ID", doc), ("AVY_SALES_DTL[" + i + "].SEQ", (i + 1).ToString()), ("AVY_SALES_DTL[" + i + "].BRDR_F", "PS"),
                    ("AVY_SALES_DTL[" + i + "].GND", "F"), ("AVY_SALES_DTL[" + i + "].BRDR_ID", ids[i]), ("AVY_SALES_DTL[" + i + "].PD_AMT", "1"),
                    ("AVY_SALES_DTL[" + i + "].PD_WGHT", "90"), ("AVY_SALES_DTL[" + i + "].PD_WGHT_AV", "90"), ("AVY_SALES_DTL[" + i + "].HSG_ID", "S02-R1") });
            site.Post("Transfer/SAL/TFRSALDT02_INSERT_BRDR", sell.ToArray());
            // This query returns its rows as a plain array rather than inside "data". It lists the
            // breeders sold from S02 on the sale day, as seen from receiving into S01-R1 on the
            // arrival day.
            Func<dynamic[]> sold = () => ((object[])Post("HSGRPLDT01_RECIVE", ("CO_ID", "C01"), ("SITE_ID", "S02"), ("SALE_DT", D(sale)), ("SITE_ID_RC", "S01"),
                ("HSG_ID_RC", "S01-R1"), ("NEW_ARRV_DT_RC", D(arrv)), ("GND_RC", "F"), ("TXN_DT", D(arrv)))).Cast<dynamic>().ToArray();
            var rows = sold();
            Assert.Equal(ids, rows.Select(r => (string)r["BRDR_ID"]).OrderBy(b => b));
            // "N" on every row shows that no breeder of the sale has been received yet.
            Assert.All(rows, r => Assert.Equal("N", r["ARRV_DT_YN"]));
            // The movement rows carry each breeder's source house and sale document as DEST_HSG_ID
            // and DOC_CODE.
            Assert.Equal("\"\"", Json("HSGRPLDT01_RECEIVE", new
            {
                TXN_HSG_RPLCMT = new[] { Txn("S01-R1", arrv, arrv, ("NEW_ARRV_QTY", 2), ("NET_QTY", 2)) },
                BRDR_MVMT = rows.Select(r => new { SITE_ID = "S01", HSG_ID = "S01-R1", BRDR_ID = r["BRDR_ID"], NEW_ARRV_DT = D(arrv), MVMT_DT = D(arrv), DEST_HSG_ID = r["HSG_ID"], DOC_CODE = r["SALE_DOC_ID"] })
            }));
            // After the receipt every sold breeder reads "Y".
            Assert.All(sold(), r => Assert.Equal("Y", r["ARRV_DT_YN"]));
            Assert.Equal("0,2,0,0,0,0,2", Sheet("S01-R1", arrv, arrv));
            // On the next day both breeders are listed as in the house and available to be lost.
            Assert.Equal(ids, Ids(Losses(arrv, arrv.AddDays(1))["data4"]));
        }

        [Fact]
        public void MovementSendsBreedersToAnotherHouseWithItsChecks()
        {
            var arrv = NewDay();
            var day = arrv.AddDays(1);
            var ids = Receive(arrv, 3);
            // Movements for the day after arrival are expected to be allowed.
            Assert.True(Check("ADD_CHECK_MVMT", ("TXN_DT", D(day)), ("NEW_ARRV_DT", D(arrv))));
            Assert.Equal(ids, Ids(Movement(arrv, day)["data4"]));
            // Saves only the reduced stock row, with a net of 3 and no breeder list. This gives
            // the day a stored row with the carried balance of 3.
            Assert.Equal("\"\"", Json("HSGRPLDT01_MVMT_INSERT", new { TXN_HSG_RPLCMT_REDUCE = new[] { Txn("S01-R1", arrv, day, ("NET_QTY", 3)) }, BRDR_MVMT_DEL = (object)null }));
            Assert.Equal("3,0,0,0,0,0,3", Sheet("S01-R1", arrv, day));
            // Moves the first breeder. The source goes from a net of 3 to a transfer of 1 and a
            // net of 2, and S01-R2 gets one received breeder with a net of 1.
            Move(arrv, day, ids.Take(1).ToArray(), Txn("S01-R1", arrv, day, ("TFR_QTY", 1), ("NET_QTY", 2)), Txn("S01-R2", arrv, day, ("RCV_QTY", 1), ("NET_QTY", 1)));
            var moved = Movement(arrv, day);
            Assert.Equal(new[] { ids[0] }, Ids(moved["brdr_info"]));
            Assert.Equal("S01-R2", moved["brdr_info"][0]["DEST_HSG_ID"]);
            Assert.Equal("3,0,1,0,0,0,2", Sheet("S01-R1", arrv, day));
            Assert.Equal("0,0,0,1,0,0,1", Sheet("S01-R2", arrv, day));
            // The move can be reverted on its own day. On the arrival day, when no move was made,
            // the same check answers false.
            Assert.True(Check("REVERT_CHECK_MVMT", ("MVMT_DT", D(day)), ("NEW_ARRV_DT", D(arrv)), ("BRDR_ID", ids[0])));
            Assert.False(Check("REVERT_CHECK_MVMT", ("MVMT_DT", D(arrv)), ("NEW_ARRV_DT", D(arrv)), ("BRDR_ID", ids[0])));
            // Adding movements is expected to be refused for the arrival day.
            Assert.False(Check("ADD_CHECK_MVMT", ("TXN_DT", D(arrv)), ("NEW_ARRV_DT", D(arrv))));
        }

        [Fact]
        public void SavingTheMovementListWithoutABreederRevertsItsMove()
        {
            var arrv = NewDay();
            var day = arrv.AddDays(1);
            var ids = Receive(arrv, 3);
            // Taken before any move, on a day with no stored row, so it holds only carried
            // figures.
            var before = Sheet("S01-R1", arrv, day);
            Move(arrv, day, ids.Take(2).ToArray(), Txn("S01-R1", arrv, day, ("TFR_QTY", 2), ("NET_QTY", 1)), Txn("S01-R2", arrv, day, ("RCV_QTY", 2), ("NET_QTY", 2)));
            // Resaving the list with only the first breeder, and no totals, reverts the second
            // breeder's move on both houses. The transfer and receipt fall from 2 to 1, and the
            // source net rises from 1 to 2.
            Move(arrv, day, ids.Take(1).ToArray());
            Assert.Equal("3,0,1,0,0,0,2", Sheet("S01-R1", arrv, day));
            Assert.Equal("0,0,0,1,0,0,1", Sheet("S01-R2", arrv, day));
            // With an empty list, S01-R1 returns to the snapshot, and S01-R2 no longer shows the
            // batch at all.
            Move(arrv, day, new string[0]);
            Assert.Equal(before, Sheet("S01-R1", arrv, day));
            Assert.Equal("none", Sheet("S01-R2", arrv, day));
            var list = Movement(arrv, day);
            // Once nothing is moved, all three breeders are listed as available again.
            Assert.Empty(list["brdr_info"]);
            Assert.Equal(ids, Ids(list["data4"]));
        }

        [Fact]
        public void LossesRecordDiedAndDiscardedBreedersWithTheirChecks()
        {
            var arrv = NewDay();
            var day = arrv.AddDays(1);
            var ids = Receive(arrv, 3);
            // Losses are expected to be allowed on the day after arrival.
            Assert.True(Check("ADD_CHECK_LOST", ("MVMT_DT", D(day)), ("NEW_ARRV_DT", D(arrv))));
            Assert.Equal(ids, Ids(Losses(arrv, day)["data4"]));
            // Loss type 0 is recorded as died and type 1 as discarded. Later tests show the same
            // figures when no totals are sent.
            Lose(arrv, day, new[] { (ids[0], 0), (ids[1], 1) }, Txn("S01-R1", arrv, day, ("DIED_TOT", 1), ("DSCRD_TOT", 1), ("NET_QTY", 1)));
            // Sorted by breeder id so the lost rows line up with ids[0] and ids[1].
            var lost = ((object[])Losses(arrv, day)["lost"]).Cast<dynamic>().OrderBy(l => (string)l["BRDR_ID"]).ToArray();
            Assert.Equal(new[] { ids[0], ids[1] }, lost.Select(l => (string)l["BRDR_ID"]));
            Assert.Equal(new object[] { 0, 1 }, lost.Select(l => l["LOST_TP"]));
            Assert.Equal("cause 1", lost[1]["CAUS_1"]);
            // Three opening, less one died and one discarded, leaves a net of 1.
            Assert.Equal("3,0,0,0,1,1,1", Sheet("S01-R1", arrv, day));
            // Asks whether the death (loss type 0) of a breeder can still be reverted.
            Func<string, bool> revertable = id => Check("REVERT_CHECK_LOST", ("MVMT_DT", D(day)),
                ("BRDR_ID", id), ("LOST_TP", "0"), ("NEW_ARRV_DT", D(arrv)));
            Assert.True(revertable(ids[0]));
            // Stores a stock row for the following day. Its answer is not checked, and the two
            // checks after it show that it was saved.
            Json("HSGRPLDT01_INSERT", new { TXN_HSG_RPLCMT = new[] { Txn("S01-R1", arrv, day.AddDays(1), ("NET_QTY", 1)) },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = "S01-R1", TXN_DT = D(day.AddDays(1)) } } });
            // With a later day stored, the day's loss can no longer be reverted, and no new loss
            // can be added on it.
            Assert.False(revertable(ids[0]));
            Assert.False(Check("ADD_CHECK_LOST", ("MVMT_DT", D(day)), ("NEW_ARRV_DT", D(arrv))));
        }

        [Fact]
        public void LossOfTheBatchsLastBreederIsStoredAndRevertable()
        {
            var arrv = NewDay();
            var day = arrv.AddDays(1);
            // A batch of one breeder, so losing it empties the batch.
            var id = Receive(arrv, 1)[0];
            var before = Sheet("S01-R1", arrv, day);
            Lose(arrv, day, new[] { (id, 0) }, Txn("S01-R1", arrv, day, ("DIED_TOT", 1), ("DSCRD_TOT", 0), ("NET_QTY", 0)));
            Assert.Equal("1,0,0,0,1,0,0", Sheet("S01-R1", arrv, day));
            // A batch whose net reaches 0 is not carried to the next day.
            Assert.Equal("none", Sheet("S01-R1", arrv, day.AddDays(1)));
            // An empty loss list with no totals gives the breeder back and restores the day's
            // figures.
            Lose(arrv, day, new (string, int)[0]);
            Assert.Equal(before, Sheet("S01-R1", arrv, day));
        }

        [Fact]
        public void MovementAndLossListAndSaveBreedersThatArrivedDaysBefore()
        {
            var arrv = NewDay();
            // Five days after arrival, no stock row exists for the days in between, so the lists
            // have to work from carried figures.
            var day = arrv.AddDays(5);
            var ids = Receive(arrv, 3);
            Assert.Equal(ids, Ids(Movement(arrv, day)["data4"]));
            Move(arrv, day, ids.Take(1).ToArray(), Txn("S01-R1", arrv, day, ("TFR_QTY", 1), ("NET_QTY", 2)), Txn("S01-R2", arrv, day, ("RCV_QTY", 1), ("NET_QTY", 1)));
            // On the next day the moved breeder is gone, and only the other two are listed.
            Assert.Equal(ids.Skip(1), Ids(Movement(arrv, day.AddDays(1))["data4"]));
            // The empty list reverts the move, so all three are listed for losses again.
            Move(arrv, day, new string[0]);
            Assert.Equal(ids, Ids(Losses(arrv, day)["data4"]));
            Lose(arrv, day, new[] { (ids[1], 0) }, Txn("S01-R1", arrv, day, ("DIED_TOT", 1), ("NET_QTY", 2)));
            // The breeder lost on day is missing from the next day's list until the loss is
            // reverted.
            Assert.Equal(new[] { ids[0], ids[2] }, Ids(Losses(arrv, day.AddDays(1))["data4"]));
            Lose(arrv, day, new (string, int)[0]);
            Assert.Equal(ids, Ids(Losses(arrv, day.AddDays(1))["data4"]));
        }

        [Fact]
        public void SavingTheLossListWithoutABreederGivesItBack()
        {
            var arrv = NewDay();
            var day = arrv.AddDays(1);
            var ids = Receive(arrv, 3);
            // The snapshot is taken before any loss, so every figure in it is carried.
            var before = Sheet("S01-R1", arrv, day);
            Lose(arrv, day, new[] { (ids[0], 0), (ids[1], 1) }, Txn("S01-R1", arrv, day, ("DIED_TOT", 1), ("DSCRD_TOT", 1), ("NET_QTY", 1)));
            // Resaving with only the death, and no totals, gives back the discarded breeder. The
            // discarded total goes from 1 to 0 and the net from 1 to 2.
            Lose(arrv, day, new[] { (ids[0], 0) });
            Assert.Equal("3,0,0,0,1,0,2", Sheet("S01-R1", arrv, day));
            // With an empty list the day matches the snapshot again, and no lost row remains.
            Lose(arrv, day, new (string, int)[0]);
            Assert.Equal(before, Sheet("S01-R1", arrv, day));
            Assert.Empty(Losses(arrv, day)["lost"]);
            Assert.Equal(ids, Ids(Losses(arrv, day)["data4"]));
            // A loss saved without the day's stock row is given back all the same.
            Lose(arrv, day.AddDays(1), new[] { (ids[2], 1) });
            // The loss saved the line before had no totals, so no stock row exists for that day.
            // An empty list still removes it, and all three breeders are listed again.
            Lose(arrv, day.AddDays(1), new (string, int)[0]);
            Assert.Empty(Losses(arrv, day.AddDays(1))["lost"]);
            Assert.Equal(ids, Ids(Losses(arrv, day.AddDays(1))["data4"]));
        }
    }
}
