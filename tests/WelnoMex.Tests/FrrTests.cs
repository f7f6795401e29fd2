/*
 * Tests of the farrowing house sheet under Housing/FRR. Each test makes its own houses through the
 * Master house page and its own sows straight in mas_brdr_all, and Arrived moves the sows into a
 * house before Day. Each kind of entry (moves, losses, farrowings, piglet losses) is saved with
 * Save. Save posts the entries, a _DEL object naming the house and the day to revert, and the
 * daily count rows. Sheet, Qty, Residents and the _CHECK actions must then show the entries, and
 * saving fewer entries must restore the sheet text taken before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// Farrowing houses: the daily sheet and its four entries, each saved and reverted as the page posts them, on new
    /// houses of S01 where sows arrive the day before the entries' day.
    /// </summary>
    public class FrrTests
    {
        /// <summary>
        /// Each test gets a new instance and with it its own signed-in site.
        /// </summary>
        readonly Site site = new Site().SignIn();
        /// <summary>
        /// Early and Before come before Day, which is the day every entry is made on; arrivals
        /// default to Before.
        /// </summary>
        const string Frr = "Housing/FRR/", Early = "2024-05-07", Before = "2024-05-09", Day = "2024-05-10";

        /// <summary>A new farrowing house of S01 (or the site given), added on the Master house page.</summary>
        string NewHouse(string siteId = "S01")
        {
            // FB plus eight hex digits. HSG_TP_CODE B marks it as a farrowing house, and the
            // post's answer is not checked.
            var id = "FB" + Guid.NewGuid().ToString("N").Substring(0, 8);
            site.Post("Master/HSG/MASHSGDT02_INSERT", ("HSG_ID", id), ("SITE_ID", siteId), ("HSG_TP_CODE", "B"), ("CRT_USR_ID", "1"));
            return id;
        }

        /// <summary>New pregnant sows (breeders are registered by the Breeding area, outside this build).</summary>
        static string[] NewSows(int n, string type = "PS") => Enumerable.Range(0, n).Select(i =>
        {
            var id = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Each sow is inserted with gnd P and the given type, with no house or dates.
            Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_id_used, brdr_tp, gnd, crt_dt) VALUES (@p0, @p0, @p1, 'P', now())", id, type);
            return id;
        }).ToArray();

        /// <summary>
        /// The new arrival date is Before whatever day the move is made, and the site is S01.
        /// </summary>
        static object Move(string from, string to, string sow, string day) =>
            new { SITE_ID = "S01", HSG_ID = from, BRDR_ID = sow, MVMT_DT = day, DEST_HSG_ID = to, NEW_ARRV_DT = Before };

        /// <summary>
        /// One daily row as the page posts it: S01, the house, GND and Day, plus one key per
        /// property of counts. For example, new { TFR_QTY = 1, NET_QTY = 2 } adds TFR_QTY 1 and
        /// NET_QTY 2.
        /// </summary>
        static object Daily(string house, string gnd, object counts) =>
            new[] { counts.GetType().GetProperties().Aggregate(new Dictionary<string, object> { ["SITE_ID"] = "S01", ["HSG_ID"] = house, ["GND"] = gnd, ["TXN_DT"] = Day },
                (d, p) => { d[p.Name] = p.GetValue(counts); return d; }) };

        /// <summary>
        /// The _DEL object: the house, and Day as the day to revert, stored under the entry's date
        /// field name (MVMT_DT, LOST_DT or FRRW_DT).
        /// </summary>
        static object Del(string house, string date) => new Dictionary<string, object> { ["SITE_ID"] = "S01", ["HSG_ID"] = house, [date] = Day };

        /// <summary>A new house where new sows arrive the day before, or on an earlier day (moved in from another new house).</summary>
        (string house, string[] sows) Arrived(int n, string type = "PS", string day = Before)
        {
            // The sows come from a second new house, and the arriving house gets one increase row
            // of n received on the arrival day.
            string yard = NewHouse(), house = NewHouse();
            var sows = NewSows(n, type);
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", sows.Select(s => Move(yard, house, s, day)).ToArray(), Del(yard, "MVMT_DT"), new
            {
                TXN_HSG_FRRW_INCREASE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "P", TXN_DT = day, RCV_QTY = n, NET_QTY = n } }
            });
            return (house, sows);
        }

        dynamic[] Rows(string path, params (string, string)[] fields) => ((object[])Site.Parse(site.Post(Frr + path, fields))["data"]).Cast<dynamic>().ToArray();

        /// <summary>The sheet's counts of the houses on the day, one line a row.</summary>
        string Sheet(params string[] houses) => string.Join("\n", Rows("HSGFRRDT01_SELECT", houses.Select(h => ("searchHousingId", h))
            .Append(("searchDate", Day)).ToArray()).Select(r => string.Join(" ", new[] { "HSG_ID", "GND", "BALANCE_QTY", "FROM_HSG_MATE_QTY",
            "FRRW_QTY", "BRN_NET_QTY", "TFR_QTY", "RCV_QTY", "DIED_TOT", "DSCRD_TOT", "WN_QTY", "NET_QTY" }.Select(c => r[c]))));

        /// <summary>
        /// Fails unless exactly one of the house's rows on Day has that GND.
        /// </summary>
        int Qty(string house, string gnd, string column) => (int)Rows("HSGFRRDT01_SELECT", ("searchHousingId", house), ("searchDate", Day)).Single(r => r["GND"] == gnd)[column];

        /// <summary>The sows of the house on the day after, as the loss dialog lists them.</summary>
        string[] Residents(string house) => ((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDRLOST", ("SITE_ID", "S01"), ("HSG_ID", house),
            ("LOST_DT", "2024-05-11"), ("GND", "P")))["get_new_data"]).Select(b => (string)((dynamic)b)["BRDR_ID"]).OrderBy(s => s).ToArray();

        /// <summary>
        /// The _CHECK actions answer a bare boolean.
        /// </summary>
        bool Check(string action, params (string, string)[] fields) => (bool)Site.Parse(site.Post(Frr + action, fields));

        /// <summary>An entry's save as the page posts it: the day's entries (no list when none: all are reverted, of the daily row's GND when one is sent), the day to revert, and
        /// when entries are added (for a move or a loss, always) the daily rows after them.</summary>
        void Save(string action, string list, object[] entries, object del, object counts = null)
        {
            // The _DEL object is always sent, but the entry list only when it has entries, so an
            // empty save sends just the revert.
            var body = new Dictionary<string, object> { [list + "_DEL"] = del };
            if (entries.Length > 0) body[list] = entries;
            // Each property of counts becomes a top-level list such as TXN_HSG_FRRW_REDUCE; when
            // counts is null nothing is added.
            foreach (var p in counts?.GetType().GetProperties() ?? new System.Reflection.PropertyInfo[0]) body[p.Name] = p.GetValue(counts);
            Assert.Equal("\"\"", site.PostJson(Frr + action, body));
        }

        /// <summary>Saves a and reverts it by saving no entries; saves a again, then a and b, and reverts b by saving a
        /// alone: each revert leaves the houses' sheet as it was. counts(entries) are the daily rows the page posts;
        /// saved(n) checks the sheet and the dialog with n entries.</summary>
        void SaveThenRevert(string action, string list, object del, object a, object b, Func<object[], object> counts, Action<int> saved, params string[] houses)
        {
            // The sheet text before any entry, and the text with a alone, are the two states the
            // reverts must bring back.
            var none = Sheet(houses);
            Save(action, list, new[] { a }, del, counts(new[] { a }));
            saved(1);
            // With no entries and no counts, the house's entries for the day are reverted.
            Save(action, list, new object[0], del);
            Assert.Equal(none, Sheet(houses));
            Save(action, list, new[] { a }, del, counts(new[] { a }));
            var one = Sheet(houses);
            Save(action, list, new[] { a, b }, del, counts(new[] { a, b }));
            saved(2);
            // Saving a alone, without counts, must undo only b.
            Save(action, list, new[] { a }, del);
            Assert.Equal(one, Sheet(houses));
        }

        [Fact]
        public void SheetOpensLoadsAndSavesCountsAndReadingsCarriedToTheNextDay()
        {
            var house = NewHouse();
            Assert.Contains("/Housing/FRR/HSGFRRDT01\"", site.Get("Housing/Home/Index"));
            Assert.Contains("<option value=\"" + house + "\">", site.Get(Frr + "HSGFRRDT01"));
            // A new house lists three rows on a day: P, B and C, in that order.
            Assert.Equal(new[] { "P", "B", "C" }, Rows("HSGFRRDT01_SELECT", ("searchSiteId", "S01"), ("searchHousingId", house), ("searchDate", Day)).Select(r => (string)r["GND"]));
            // Seven in FROM_HSG_MATE_QTY and NET_QTY on the P row, along with morning readings.
            Assert.Equal("\"\"", site.PostJson(Frr + "HSGFRRDT01_INSERT", new
            {
                TXN_HSG_FRRW = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "P", TXN_DT = Day, FROM_HSG_MATE_QTY = 7, NET_QTY = 7 } },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = Day, TEMP_MNNG = 28, HMD_MNNG = 70 } }
            }));
            var p = Rows("HSGFRRDT01_SELECT", ("searchHousingId", house), ("searchDate", Day))[0];
            Assert.Equal((7, 7, 28, 70), ((int)p["FROM_HSG_MATE_QTY"], (int)p["NET_QTY"], (int)p["TEMP_MNNG"], (int)p["HMD_MNNG"]));
            // Two days later the balance opens at 7 while that day's own FROM_HSG_MATE_QTY is 0,
            // so only the net carries forward.
            var next = Rows("HSGFRRDT01_SELECT", ("searchHousingId", house), ("searchDate", "2024-05-12"))[0];
            Assert.Equal((7, 0, 7), ((int)next["BALANCE_QTY"], (int)next["FROM_HSG_MATE_QTY"], (int)next["NET_QTY"]));
        }

        /// <summary>A user of S01 alone neither reads nor writes the sheet of an S02 house.</summary>
        [Fact]
        public void SheetKeepsToTheUsersSites()
        {
            // A second session limited to S01 posts to an S02 house: the answer is still the empty
            // JSON string, but nothing is read or written.
            var other = new Site().SignInOnSite("S01");
            var house = NewHouse("S02");
            Assert.Equal("\"\"", other.PostJson(Frr + "HSGFRRDT01_INSERT", new
            {
                TXN_HSG_FRRW = new[] { new { SITE_ID = "S02", HSG_ID = house, GND = "P", TXN_DT = Day, NET_QTY = 7 } },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S02", HSG_ID = house, TXN_DT = Day, TEMP_MNNG = 28 } }
            }));
            Assert.Empty((object[])Site.Parse(other.Post(Frr + "HSGFRRDT01_SELECT", ("searchSiteId", "S02"), ("searchHousingId", house), ("searchDate", Day)))["data"]);
            var p = Rows("HSGFRRDT01_SELECT", ("searchHousingId", house), ("searchDate", Day))[0];
            // Seen by the full user, the net is 0 and there is no morning temperature, so neither
            // list of the post was stored.
            Assert.Equal((0, null), ((int)p["NET_QTY"], (object)p["TEMP_MNNG"]));
        }

        [Fact]
        public void ResidentsMovementRowAndBreederLookUp()
        {
            // A GGP sow arrived on Before: its movement row is P with ACTV_ST 0, and the breeder
            // lookup flags GGP_F 1.
            var (house, sows) = Arrived(1, "GGP");
            var row = Site.Parse(site.Post(Frr + "HSGFRRDT01_BRDR_MVMT_DETAIL", ("SITE_ID", "S01"), ("HSG_ID", house), ("BRDR_ID", sows[0])))["data"];
            Assert.Equal(("P", 0, Before), ((string)row["GND"], (int)row["ACTV_ST"], ((DateTime)row["NEW_ARRV_DT"]).ToLocalTime().ToString("yyyy-MM-dd")));
            var brdr = Site.Parse(site.Post(Frr + "BRDR_DETAIL", ("BRDR_ID", sows[0])))["Result"];
            Assert.Equal(("P", 1), ((string)brdr["GND"], (int)brdr["GGP_F"]));
            // An unknown ear number gives a null Result rather than a failure.
            Assert.Null(Site.Parse(site.Post(Frr + "BRDR_DETAIL", ("BRDR_ID", "none")))["Result"]);
        }

        [Fact]
        public void MoveOutSavedAndReverted()
        {
            var (house, sows) = Arrived(2);
            var dest = NewHouse();
            // The MERGER list of the move dialog holds both sows that arrived.
            Assert.Equal(sows.OrderBy(s => s), ((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_MVMT", ("SITE_ID", "S01"), ("HSG_ID", house),
                ("MVMT_DT", Day), ("GND", "P")))["MERGER"]).Select(b => (string)((dynamic)b)["BRDR_ID"]).OrderBy(s => s));
            Assert.True(Check("HSGFRRDT01_ADD_CHECK_MVMT", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("TXN_DT", Day)));
            // 2024-05-08 is before the arrival on 2024-05-09, so no move can be added on that day.
            Assert.False(Check("HSGFRRDT01_ADD_CHECK_MVMT", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("TXN_DT", "2024-05-08")));
            // With l entries the house loses l of its 2 sows and dest receives l. saved(n) checks
            // those counts, the n new arrivals listed, and that the move into dest can be
            // reverted.
            SaveThenRevert("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", Del(house, "MVMT_DT"), Move(house, dest, sows[0], Day), Move(house, dest, sows[1], Day),
                l => new { TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { TFR_QTY = l.Length, NET_QTY = 2 - l.Length }),
                           TXN_HSG_FRRW_INCREASE = Daily(dest, "P", new { RCV_QTY = l.Length, NET_QTY = l.Length }) },
                n =>
                {
                    Assert.Equal((2 - n, n), (Qty(house, "P", "NET_QTY"), Qty(dest, "P", "RCV_QTY")));
                    Assert.Equal(n, ((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_MVMT", ("SITE_ID", "S01"), ("HSG_ID", house),
                        ("MVMT_DT", Day), ("GND", "P")))["NEW_ARRV"]).Length);
                    Assert.True(Check("HSGFRRDT01_REVERT_CHECK_MVMT", ("SITE_ID", "S01"), ("HSG_ID", dest), ("MVMT_DT", Day), ("NEW_ARRV_DT", Before), ("BRDR_ID", sows[0])));
                }, house, dest);
        }

        [Fact]
        public void LossesSavedAndRevertedGiveTheBreederBack()
        {
            var (house, sows) = Arrived(2);
            // LOST_TP 0 counts as died and 1 as discarded.
            object Lost(string sow, int tp) => new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = sow, LOST_DT = Day, LOST_TP = tp, CAUS_1 = "X" };
            Assert.True(Check("HSGFRRDT01_ADD_CHECK_LOST", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("MVMT_DT", Day)));
            // Sow 0 died and sow 1 was discarded: one entry gives DIED_TOT 1, DSCRD_TOT 0 and net
            // 1; two entries give 1, 1 and 0.
            SaveThenRevert("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", Del(house, "LOST_DT"), Lost(sows[0], 0), Lost(sows[1], 1),
                l => new { TXN_HSG_FRRW = Daily(house, "P", new { NET_QTY = 2 - l.Length }),
                           TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { DIED_TOT = 1, DSCRD_TOT = l.Length - 1, NET_QTY = 2 - l.Length }) },
                n =>
                {
                    Assert.Equal((1, n - 1, 2 - n), (Qty(house, "P", "DIED_TOT"), Qty(house, "P", "DSCRD_TOT"), Qty(house, "P", "NET_QTY")));
                    Assert.Equal(n, ((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDRLOST", ("SITE_ID", "S01"), ("HSG_ID", house),
                        ("LOST_DT", Day), ("GND", "P")))["get_brdr_lost"]).Length);
                    Assert.True(Check("HSGFRRDT01_REVERT_CHECK_LOST", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("MVMT_DT", Day), ("BRDR_ID", sows[0]), ("LOST_TP", "0")));
                }, house);
        }

        /// <summary>A move out and a loss of breeders that arrived three days before the day: each leaves the breeder in one house,
        /// and each reverts.</summary>
        [Fact]
        public void MoveOutAndLossOfSowsThatArrivedDaysBeforeLeaveTheHouseAndRevert()
        {
            var (house, sows) = Arrived(3, day: Early);
            var dest = NewHouse();
            var none = Sheet(house, dest);
            // Net 2 after the move and 1 after the loss, counted from the three sows that arrived
            // on Early.
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new[] { Move(house, dest, sows[0], Day) }, Del(house, "MVMT_DT"), new {
                TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { TFR_QTY = 1, NET_QTY = 2 }), TXN_HSG_FRRW_INCREASE = Daily(dest, "P", new { RCV_QTY = 1, NET_QTY = 1 }) });
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", new[] { new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = sows[1], LOST_DT = Day, LOST_TP = 0, CAUS_1 = "X" } },
                Del(house, "LOST_DT"), new { TXN_HSG_FRRW = Daily(house, "P", new { NET_QTY = 1 }), TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { DIED_TOT = 1, NET_QTY = 1 }) });
            // The next day sows[0] is in dest only, and sows[1] is in neither house.
            Assert.Equal(new[] { sows[2] }, Residents(house));
            Assert.Equal(new[] { sows[0] }, Residents(dest));
            // The loss is reverted before the move, each by an empty save for the house.
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", new object[0], Del(house, "LOST_DT"));
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new object[0], Del(house, "MVMT_DT"));
            Assert.Equal(sows.OrderBy(s => s), Residents(house));
            Assert.Empty(Residents(dest));
            Assert.Equal(none, Sheet(house, dest));
        }

        /// <summary>Saving a house's moves reverts only that house's moves of the day: to two destinations, and beside another
        /// house's moves into the same destination.</summary>
        [Fact]
        public void MoveRevertsTouchOnlyTheEditedHousesMoves()
        {
            // house and other each get their own arrivals; dest and dest2 are shared destinations.
            var (house, sows) = Arrived(2, day: Early);
            var (other, others) = Arrived(1, day: Early);
            string dest = NewHouse(), dest2 = NewHouse();
            // Moves to two destinations are saved without counts and then reverted, leaving both
            // sows back in house.
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new[] { Move(house, dest, sows[0], Day), Move(house, dest2, sows[1], Day) }, Del(house, "MVMT_DT"));
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new object[0], Del(house, "MVMT_DT"));
            Assert.Equal(sows.OrderBy(s => s), Residents(house));
            // other moves its sow into dest on the same day, so dest holds one sow that house's
            // reverts must leave alone.
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new[] { Move(other, dest, others[0], Day) }, Del(other, "MVMT_DT"), new {
                TXN_HSG_FRRW_REDUCE = Daily(other, "P", new { TFR_QTY = 1, NET_QTY = 0 }), TXN_HSG_FRRW_INCREASE = Daily(dest, "P", new { RCV_QTY = 1, NET_QTY = 1 }) });
            // dest's counts start from other's one sow, hence 1 + l, and it has n + 1 residents
            // after n of house's moves.
            SaveThenRevert("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", Del(house, "MVMT_DT"), Move(house, dest, sows[0], Day), Move(house, dest, sows[1], Day),
                l => new { TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { TFR_QTY = l.Length, NET_QTY = 2 - l.Length }),
                           TXN_HSG_FRRW_INCREASE = Daily(dest, "P", new { RCV_QTY = 1 + l.Length, NET_QTY = 1 + l.Length }) },
                n => Assert.Equal(n + 1, Residents(dest).Length), house, other, dest);
        }

        /// <summary>Saving the P loss and move dialogs, with an entry and then with none, keeps the day's loss and move of the
        /// house's B sows (sows that farrowed that day).</summary>
        [Fact]
        public void SavingThePregnantSowsLossesAndMovesKeepsTheFarrowedSows()
        {
            // Two of the three sows farrow on Day and become B, leaving P with one.
            var (house, sows) = Arrived(3);
            var dest = NewHouse();
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", sows.Take(2).Select(s => new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Day, BRDR_FML_ID = s, PIGLT_TOT = 0 }).ToArray(),
                Del(house, "FRRW_DT"), new { TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { FRRW_QTY = 2, NET_QTY = 1 }), TXN_HSG_FRRW = Daily(house, "B", new { FRRW_QTY = 2, NET_QTY = 2 }) });
            object[] Lost(string sow) => new[] { new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = sow, LOST_DT = Day, LOST_TP = 0 } };
            object Losses(string gnd, int died, int net) => new { TXN_HSG_FRRW = Daily(house, gnd, new { NET_QTY = net }), TXN_HSG_FRRW_REDUCE = Daily(house, gnd, new { DIED_TOT = died, DSCRD_TOT = 0, NET_QTY = net }) };
            // TXN_HSG_FRRW_INCREASE is null when nothing moves.
            object Moves(string gnd, int moved, int net) => new { TXN_HSG_FRRW_REDUCE = Daily(house, gnd, new { TFR_QTY = moved, NET_QTY = net }),
                TXN_HSG_FRRW_INCREASE = moved == 0 ? null : Daily(dest, gnd, new { RCV_QTY = 1, NET_QTY = 1 }) };
            // sows[0] is lost and sows[1] moved as B sows; the sheet after these two saves is the
            // state to keep.
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", Lost(sows[0]), Del(house, "LOST_DT"), Losses("B", 1, 1));
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new[] { Move(house, dest, sows[1], Day) }, Del(house, "MVMT_DT"), Moves("B", 1, 0));
            var before = Sheet(house, dest);
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", Lost(sows[2]), Del(house, "LOST_DT"), Losses("P", 1, 0));
            // The P loss and the P move are each reverted by an empty save that still posts the P
            // rows back at net 1.
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", new object[0], Del(house, "LOST_DT"), Losses("P", 0, 1));
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new[] { Move(house, dest, sows[2], Day) }, Del(house, "MVMT_DT"), Moves("P", 1, 0));
            Save("HSGFRRDT01_MVMT_INSERT", "BRDR_MVMT", new object[0], Del(house, "MVMT_DT"), Moves("P", 0, 1));
            Assert.Equal(before, Sheet(house, dest));
            // Counts the B entries left in the loss and move dialogs after the P reverts: one of
            // each.
            int Saved(string action, string date, string list) => ((object[])Site.Parse(site.Post(Frr + action, ("SITE_ID", "S01"), ("HSG_ID", house), (date, Day), ("GND", "B")))[list]).Length;
            Assert.Equal((1, 1), (Saved("HSGFRRDT01_SELECT_BRDRLOST", "LOST_DT", "get_brdr_lost"), Saved("HSGFRRDT01_SELECT_BRDR_MVMT", "MVMT_DT", "NEW_ARRV")));
        }

        [Fact]
        public void FarrowingsSavedAndReverted()
        {
            var (house, sows) = Arrived(2);
            // Each farrowing records piglets + 1 born, one of them stillborn, so 10 piglets for
            // sows[0] and 12 for sows[1].
            object Farrowing(string sow, int piglets) => new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Day, BRDR_FML_ID = sow, GGP_F = "0",
                PIGLT_BORN_TOT = piglets + 1, CAUS_1 = "stillborn", CAUS_1_QTY = 1, CAUS_2_QTY = 0, CAUS_3_QTY = 0, PIGLT_TOT = piglets };
            Assert.True(Check("HSGFRRDT01_ADD_CHECK_FRRW", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("MVMT_DT", Day)));
            // One farrowing gives C a net of 10 = 12 * 1 - 2, and two give 22 = 12 * 2 - 2; P
            // drops and B rises by the number of farrowings.
            SaveThenRevert("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", Del(house, "FRRW_DT"), Farrowing(sows[0], 10), Farrowing(sows[1], 12),
                l => new { TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { FRRW_QTY = l.Length, NET_QTY = 2 - l.Length }),
                           TXN_HSG_FRRW = Daily(house, "B", new { FRRW_QTY = l.Length, NET_QTY = l.Length }),
                           TXN_HSG_FRRW_CHILD = Daily(house, "C", new { BRN_NET_QTY = 12 * l.Length - 2, NET_QTY = 12 * l.Length - 2 }) },
                n =>
                {
                    Assert.Equal((2 - n, n, 12 * n - 2), (Qty(house, "P", "NET_QTY"), Qty(house, "B", "NET_QTY"), Qty(house, "C", "NET_QTY")));
                    var frrw = Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_FRRW", ("SITE_ID", "S01"), ("HSG_ID", house), ("FRRW_DT", Day)));
                    // ntrs_lst has one row per saved farrowing, and brds_lst shows sows[0] as B.
                    Assert.Equal(n, ((object[])frrw["ntrs_lst"]).Length);
                    Assert.Contains((object[])frrw["brds_lst"], b => ((dynamic)b)["BRDR_ID"] == sows[0] && ((dynamic)b)["GND"] == "B");
                    Assert.True(Check("HSGFRRDT01_REVERT_CHECK_FRRW", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "P"), ("MVMT_DT", Day), ("BRDR_ID", sows[0])));
                }, house);
            // The reverted sow is pregnant again, so her farrowing can be recorded anew.
            var list = (object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_FRRW", ("SITE_ID", "S01"), ("HSG_ID", house), ("FRRW_DT", Day)))["brds_lst"];
            Assert.Contains(list, b => ((dynamic)b)["BRDR_ID"] == sows[1] && ((dynamic)b)["GND"] == "P");
        }

        [Fact]
        public void PigletLossesPerSowSavedAndReverted()
        {
            var (house, sows) = Arrived(2);
            // Both sows farrow on Before with 10 piglets each, and C starts at 20. The revert
            // object names Before, because Del always names Day.
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", sows.Select(s => new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Before, BRDR_FML_ID = s, PIGLT_TOT = 10 }).ToArray(),
                new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Before },
                new { TXN_HSG_FRRW_CHILD = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = Before, BRN_NET_QTY = 20, NET_QTY = 20 } } });
            // Each loss discards 1 piglet and kills died: 3 piglets for sows[0] (2 + 1) and 4 for
            // sows[1] (3 + 1).
            object Loss(string sow, int died) => new { SITE_ID = "S01", HSG_ID = house, LOST_DT = Day, BRDR_FML_ID = sow, CAUS_1 = "crushed",
                CAUS_1_DIE_QTY = died, CAUS_1_DSCRD_QTY = 1, CAUS_2_DIE_QTY = 0, CAUS_2_DSCRD_QTY = 0, CAUS_3_DIE_QTY = 0, CAUS_3_DSCRD_QTY = 0 };
            Assert.True(Check("HSGFRRDT01_ADD_CHECK_FRRWL", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "C"), ("MVMT_DT", Day)));
            // One loss gives DIED_TOT 2, DSCRD_TOT 1 and net 20 + 1 - 4 = 17; two losses give 5, 2
            // and 13.
            SaveThenRevert("HSGFRRDT01_FRRWL_INSERT", "BRDR_FRRW_HIST", Del(house, "LOST_DT"), Loss(sows[0], 2), Loss(sows[1], 3),
                l => new { TXN_HSG_FRRW_REDUCE = Daily(house, "C", new { DIED_TOT = 3 * l.Length - 1, DSCRD_TOT = l.Length, NET_QTY = 21 - 4 * l.Length }) },
                n =>
                {
                    Assert.Equal((3 * n - 1, n, 21 - 4 * n), (Qty(house, "C", "DIED_TOT"), Qty(house, "C", "DSCRD_TOT"), Qty(house, "C", "NET_QTY")));
                    var dt = ((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_FRRWL", ("SITE_ID", "S01"), ("HSG_ID", house), ("LOST_DT", Day), ("GND", "B")))["dt"])
                        .Cast<dynamic>().OrderBy(r => (int)r["CAUS_1_DIE_QTY"]).ToArray();
                    // Ordered by deaths, each sow had 10 piglets and keeps 10 - 3 = 7 or 10 - 4 =
                    // 6.
                    Assert.Equal(new[] { (sows[0], 10, 7), (sows[1], 10, 6) }.Take(n), dt.Select(r => ((string)r["BRDR_FML_ID"], (int)r["PIGLT_QTY"], (int)r["PIGLT_NET"])));
                    Assert.True(Check("HSGFRRDT01_REVERT_CHECK_FRRWL", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "C"), ("MVMT_DT", Day), ("BRDR_ID", sows[0])));
                }, house);
            // A later farrowing of the sow (no piglet born alive, so no piglet row) stops the revert of her loss too.
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", new[] { new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = "2024-05-11", BRDR_FML_ID = sows[0], PIGLT_TOT = 0 } },
                new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = "2024-05-11" });
            Assert.False(Check("HSGFRRDT01_REVERT_CHECK_FRRWL", ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", "C"), ("MVMT_DT", Day), ("BRDR_ID", sows[0])));
        }

        /// <summary>A loss of a sow with no movement row in the house, a farrowing with no piglet born alive (so no piglet row)
        /// and a piglet loss saved without the day's piglet row: each reverts.</summary>
        [Fact]
        public void EntriesWithoutTheirMovementOrDailyRowRevert()
        {
            var (house, sows) = Arrived(2);
            // The lost sow is a new one that never moved into the house, yet the revert still puts
            // DIED_TOT back to 0 and net to 2.
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", new[] { new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = NewSows(1)[0], LOST_DT = Day, LOST_TP = 0, CAUS_1 = "X" } },
                Del(house, "LOST_DT"), new { TXN_HSG_FRRW = Daily(house, "P", new { NET_QTY = 1 }), TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { DIED_TOT = 1, NET_QTY = 1 }) });
            Save("HSGFRRDT01_LOST_INSERT", "BRDR_LOST", new object[0], Del(house, "LOST_DT"));
            Assert.Equal((0, 2), (Qty(house, "P", "DIED_TOT"), Qty(house, "P", "NET_QTY")));
            // sows[1] farrows with PIGLT_TOT 0 and C is posted at 0; after the revert P is back to
            // 2 and B to 0.
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", new[] { new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Day, BRDR_FML_ID = sows[1], PIGLT_TOT = 0 } }, Del(house, "FRRW_DT"), new {
                TXN_HSG_FRRW_REDUCE = Daily(house, "P", new { FRRW_QTY = 1, NET_QTY = 1 }), TXN_HSG_FRRW = Daily(house, "B", new { FRRW_QTY = 1, NET_QTY = 1 }),
                TXN_HSG_FRRW_CHILD = Daily(house, "C", new { BRN_NET_QTY = 0, NET_QTY = 0 }) });
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", new object[0], Del(house, "FRRW_DT"));
            Assert.Equal((2, 0), (Qty(house, "P", "NET_QTY"), Qty(house, "B", "NET_QTY")));
            // sows[0] farrows on Before without any daily rows, so the piglet loss below has no C
            // row on Day to reduce.
            Save("HSGFRRDT01_FRRW_INSERT", "AVY_BRDR_FRRW", new[] { new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Before, BRDR_FML_ID = sows[0], PIGLT_TOT = 10 } },
                new { SITE_ID = "S01", HSG_ID = house, FRRW_DT = Before });
            Save("HSGFRRDT01_FRRWL_INSERT", "BRDR_FRRW_HIST", new[] { new { SITE_ID = "S01", HSG_ID = house, LOST_DT = Day, BRDR_FML_ID = sows[0], CAUS_1_DIE_QTY = 1 } },
                Del(house, "LOST_DT"));
            Save("HSGFRRDT01_FRRWL_INSERT", "BRDR_FRRW_HIST", new object[0], Del(house, "LOST_DT"));
            // After the revert, the piglet loss list for Day is empty again.
            Assert.Empty((object[])Site.Parse(site.Post(Frr + "HSGFRRDT01_SELECT_BRDR_FRRWL", ("SITE_ID", "S01"), ("HSG_ID", house), ("LOST_DT", Day), ("GND", "B")))["dt"]);
        }
    }
}
