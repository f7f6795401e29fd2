/*
 * Tests the mating house's daily sheet and its dialogs for moves, losses, inseminations and status
 * changes, all through Post with JSON bodies. Each test makes fresh houses with House and brings
 * breeders in with Arrive, then saves entries and checks the sheet, the dialogs' lists and the
 * breeder details. A save carries the new entries, the daily rows they change and a delete key of
 * house and day; posting only that key clears the day's entries, which is how the tests revert.
 * SavedThenReverted compares the count columns of the given houses before the save, after it and
 * after the revert.
 */
using System;
using System.Linq;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// The mating houses' daily sheet and its entries, each in a new mating house of S01 whose breeders arrived
    /// the day before the sheet's day D, moved in from outside as a move document would.
    /// </summary>
    public class MatTests
    {
        /// <summary>
        /// Early is three days before D, Before is the day before it and After is the day after it;
        /// Arrive uses Before unless told otherwise.
        /// </summary>
        const string Mat = "Housing/MAT/", Early = "2024-05-07", Before = "2024-05-09", D = "2024-05-10", After = "2024-05-11";
        readonly Site site = new Site().SignIn();

        string House()
        {
            // A plus eight hex digits of a new GUID, so each test's house holds no rows from other
            // tests.
            var id = "A" + Guid.NewGuid().ToString("N").Substring(0, 8);
            site.Post("Master/HSG/MASHSGDT02_INSERT", ("HSG_ID", id), ("SITE_ID", "S01"), ("HSG_TP_CODE", "A"), ("HSG_DSC", "Test"), ("CRT_USR_ID", "1"));
            return id;
        }

        /// <summary>Breeders (master rows, which no job here writes) moved into the house on the day before D, or on an earlier day.</summary>
        string[] Arrive(string house, string gnd, int count, string type = "PS", string day = Before)
        {
            // Each id is the gender letter plus eight hex digits of a GUID.
            var ids = Enumerable.Range(0, count).Select(i => gnd + Guid.NewGuid().ToString("N").Substring(0, 8)).ToArray();
            foreach (var id in ids)
                Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_tp, gnd, crt_dt) VALUES (@p0, @p1, @p2, now())", id, type, gnd);
            // The arrival is a move from a source id made by appending -IN to the house id, plus
            // an increase of the gender row by count received on that day; with the default day,
            // the house opens D with a balance of count. NEW_ARRV_DT is Before whatever day is
            // given.
            Post("HSGMATDT01_MVMT_INSERT", new
            {
                BRDR_MVMT = ids.Select(id => new { SITE_ID = "S01", HSG_ID = house + "-IN", BRDR_ID = id, MVMT_DT = day, DEST_HSG_ID = house, NEW_ARRV_DT = Before }),
                TXN_HSG_MATE_INCREASE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = gnd, TXN_DT = day, RCV_QTY = count, NET_QTY = count } }
            });
            return ids;
        }

        dynamic Post(string action, object body) => Site.Parse(site.PostJson(Mat + action, body));

        /// <summary>
        /// The day defaults to D; other days give the sheet as opened on that day, as the balance
        /// check on After uses it.
        /// </summary>
        dynamic[] Sheet(string house, string day = D) =>
            ((object[])Site.Parse(site.Post(Mat + "HSGMATDT01_SELECT", ("searchSiteId", "S01"), ("searchHousingId", house), ("searchDate", day)))["data"])
            .Cast<dynamic>().ToArray();

        /// <summary>
        /// Single throws unless the sheet has exactly one row of that gender.
        /// </summary>
        dynamic Row(string house, string gnd) => Sheet(house).Single(r => r["GND"] == gnd);

        /// <summary>
        /// The columns Counted compares; GND keeps rows of different genders apart in the string.
        /// </summary>
        static readonly string[] Counts = { "GND", "BALANCE_QTY", "FM_FRRW_QTY", "FM_RPLCMT_QTY", "TFR_QTY", "RCV_QTY", "DIED_TOT", "DSCRD_TOT", "CHG_ST", "INSMN_TOT", "NET_QTY" };

        /// <summary>
        /// One string per call: each row's count columns joined by commas, rows by semicolons,
        /// houses in the given order, so any changed count changes the string.
        /// </summary>
        string Counted(string day, string[] houses) =>
            string.Join(";", houses.SelectMany(h => Sheet(h, day)).Select(r => string.Join(",", Counts.Select(c => (object)r[c]))));

        /// <summary>Saves an entry, which changes the sheet, then reverts it: the sheet shows again what it showed before.</summary>
        void SavedThenReverted(string[] houses, Action save, Action revert, string day = D)
        {
            // The inequality after the save shows that the save changed a count, so the equality
            // after the revert cannot pass because of a save that did nothing.
            var before = Counted(day, houses);
            save();
            Assert.NotEqual(before, Counted(day, houses));
            revert();
            Assert.Equal(before, Counted(day, houses));
        }

        /// <summary>
        /// Stores the sheet's current net of each gender row on D, so the day has saved rows before
        /// an entry changes them.
        /// </summary>
        void SaveSheet(string house) =>
            Post("HSGMATDT01_INSERT", new { TXN_HSG_MATE = Sheet(house).Select(r => new { SITE_ID = "S01", HSG_ID = house, GND = r["GND"], TXN_DT = D, NET_QTY = r["NET_QTY"] }) });

        /// <summary>An add or revert check of an entry of the house's GND row on a day.</summary>
        bool Check(string action, string house, string gnd, string dayField, string day, params (string, object)[] more) =>
            Post(action, more.Concat(new (string, object)[] { ("SITE_ID", "S01"), ("HSG_ID", house), ("GND", gnd), (dayField, day) }).ToDictionary(f => f.Item1, f => f.Item2));

        [Fact]
        public void SheetOpensLoadsAndSavesCountsAndReadings()
        {
            var house = House();
            // Two F arrive on Before, so on D the F row opens with balance 2, nothing received
            // that day, and net 2.
            Arrive(house, "F", 2);
            Assert.Contains("<option value=\"" + house + "\"", site.Get(Mat + "HSGMATDT01"));
            var f = Row(house, "F");
            Assert.Equal(new object[] { 2, 0, 2, 1 }, new object[] { f["BALANCE_QTY"], f["RCV_QTY"], f["NET_QTY"], f["ORDER_NO"] });
            // The sheet has the rows F, M and X in this order, even though only F breeders
            // arrived.
            Assert.Equal(new[] { "F", "M", "X" }, Sheet(house).Select(r => (string)r["GND"]));

            Post("HSGMATDT01_INSERT", new
            {
                TXN_HSG_MATE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, NET_QTY = 3, FM_FRRW_QTY = 0, FM_RPLCMT_QTY = 1 } },
                HSG_TEMP_HMD = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = D, TEMP_MNNG = 30, TEMP_EVNNG = 34, HMD_MNNG = 70 } }
            });
            f = Row(house, "F");
            // TEMP_AVG of 32 is the mean of morning 30 and evening 34; with only the morning
            // humidity given, HMD_AVG equals it, 70.
            Assert.Equal(new object[] { 1, 3, 30, 32, 70, 70 }, new object[] { f["FM_RPLCMT_QTY"], f["NET_QTY"], f["TEMP_MNNG"], f["TEMP_AVG"], f["HMD_MNNG"], f["HMD_AVG"] });
            // The next day opens with the net saved on D as its balance.
            Assert.Equal(3, Sheet(house, After)[0]["BALANCE_QTY"]);

            // Saved again with changed quantities: the day's row takes them all.
            Post("HSGMATDT01_INSERT", new { TXN_HSG_MATE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, NET_QTY = 5, FM_FRRW_QTY = 1, FM_RPLCMT_QTY = 2 } } });
            f = Row(house, "F");
            Assert.Equal(new object[] { 1, 2, 5 }, new object[] { f["FM_FRRW_QTY"], f["FM_RPLCMT_QTY"], f["NET_QTY"] });
        }

        [Fact]
        public void BreederDetailsShowTheCurrentRowAndTheGgpFlag()
        {
            var house = House();
            var id = Arrive(house, "M", 1, "GGP")[0];
            var row = Post("HSGMATDT01_BRDR_MVMT_DETAIL", new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = id })["data"];
            // A GGP breeder that moved in must show ACTV_ST 0 in its movement detail, and GGP_F 1
            // in its breeder detail.
            Assert.Equal(new object[] { 0, "M", "GGP" }, new object[] { row["ACTV_ST"], row["GND"], row["BRDR_TP"] });
            var detail = Post("BRDR_DETAIL", new { BRDR_ID = id })["Brdr_Detail"];
            Assert.Equal(new object[] { "M", 1 }, new object[] { detail["GND"], detail["GGP_F"] });
        }

        [Fact]
        public void MoveOutSavedThenRevertedLeavesBothSheetsAsBefore()
        {
            string house = House(), dest = House(), id = Arrive(house, "F", 2)[0];
            var open = Post("HSGMATDT01_SELECT_BRDR_MVMT", new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D, GND = "F" });
            // The move dialog for F on D lists two entries, one for each breeder that arrived the
            // day before.
            Assert.Equal(2, ((object[])open["BRDR_COMBINED_LIST"]).Length);
            Assert.True(Check("HSGMATDT01_ADD_CHECK_MVMT", house, "F", "TXN_DT", D));
            // Both houses are compared, since the save lowers the house's F net and raises the
            // destination's.
            SavedThenReverted(new[] { house, dest }, () =>
            {
                // The reduce row counts 1 transferred out of 2, leaving net 1; the increase row
                // gives the empty destination 1 received and net 1.
                Post("HSGMATDT01_MVMT_INSERT", new
                {
                    BRDR_MVMT = new[] { new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = id, MVMT_DT = D, DEST_HSG_ID = dest, NEW_ARRV_DT = Before } },
                    TXN_HSG_MATE_REDUCE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, TFR_QTY = 1, NET_QTY = 1 } },
                    TXN_HSG_MATE_INCREASE = new[] { new { SITE_ID = "S01", HSG_ID = dest, GND = "F", TXN_DT = D, RCV_QTY = 1, NET_QTY = 1 } },
                    BRDR_MVMT_DEL = new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D }
                });
                var moved = (object[])Post("HSGMATDT01_SELECT_BRDR_MVMT", new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D, GND = "F" })["BRDR_MVMT_LIST"];
                Assert.Equal(dest, ((dynamic)moved.Single())["DEST_HSG_ID"]);
                Assert.Equal(1, Row(dest, "F")["NET_QTY"]);
                // The destination, now holding the moved breeder, may revert the move, while the
                // add check on Before in the source house, a day before the saved move, answers
                // false.
                Assert.True(Check("HSGMATDT01_REVERT_CHECK_MVMT", dest, "F", "MVMT_DT", D, ("NEW_ARRV_DT", Before), ("BRDR_ID", id)));
                Assert.False(Check("HSGMATDT01_ADD_CHECK_MVMT", house, "F", "TXN_DT", Before));
            }, () => Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT_DEL = new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D } }));
            // After the revert, the breeder's movement detail in the source house shows ACTV_ST 0,
            // as it did on arrival.
            Assert.Equal(0, Post("HSGMATDT01_BRDR_MVMT_DETAIL", new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = id })["data"]["ACTV_ST"]);
        }

        /// <summary>The F breeders of the house on the day after D, as the loss dialog lists them.</summary>
        string[] Residents(string house) => ((object[])Post("HSGMATDT01_SELECT_BRDRLOST", new { SITE_ID = "S01", HSG_ID = house, LOST_DT = After, GND = "F" })["get_new_data"])
            .Select(b => (string)((dynamic)b)["BRDR_ID"]).OrderBy(i => i).ToArray();

        /// <summary>
        /// Every helper move is on D and keeps NEW_ARRV_DT at Before.
        /// </summary>
        static object Move(string from, string to, string id) => new { SITE_ID = "S01", HSG_ID = from, BRDR_ID = id, MVMT_DT = D, DEST_HSG_ID = to, NEW_ARRV_DT = Before };

        static object MoveDel(string house) => new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D };

        /// <summary>A house's F row on D, for the move save's lists (the reduce list takes TFR_QTY, the increase list RCV_QTY).</summary>
        static object[] Daily(string house, int tfr, int rcv, int net) => new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, TFR_QTY = tfr, RCV_QTY = rcv, NET_QTY = net } };

        /// <summary>
        /// Every loss is on D with the same cause; in RevertingOneOfTwoLossesGivesThatBreederBack,
        /// dropping the type 0 loss takes one off DIED_TOT while the type 1 loss stays in
        /// DSCRD_TOT.
        /// </summary>
        object Loss(string house, string id, int type) => new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = id, LOST_DT = D, LOST_TP = type, CAUS_1 = "Leg" };

        object LossDel(string house) => new { SITE_ID = "S01", HSG_ID = house, LOST_DT = D };

        [Fact]
        public void LossSavedThenRevertedLeavesTheSheetAsBefore()
        {
            string house = House(), id = Arrive(house, "F", 2)[0];
            Assert.True(Check("HSGMATDT01_ADD_CHECK_LOST", house, "F", "MVMT_DT", D));
            SavedThenReverted(new[] { house }, () =>
            {
                // One of two F breeders dies: DIED_TOT 1 and net 2 - 1 = 1; the same row goes in
                // both as the daily row and as the reduce row.
                var counts = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, DIED_TOT = 1, DSCRD_TOT = 0, NET_QTY = 1 } };
                Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts, BRDR_LOST = new[] { Loss(house, id, 0) }, TXN_HSG_MATE_REDUCE = counts, BRDR_LOST_DEL = LossDel(house) });
                // UK_KEY is sent with the request and must come back on the listed loss.
                var open = Post("HSGMATDT01_SELECT_BRDRLOST", new { UK_KEY = "k", SITE_ID = "S01", HSG_ID = house, LOST_DT = D, GND = "F" });
                Assert.Equal(new object[] { id, 0, "Leg", "k" }, new object[] { open["get_brdr_lost"][0]["BRDR_ID"], open["get_brdr_lost"][0]["LOST_TP"], open["get_brdr_lost"][0]["CAUS_1"], open["get_brdr_lost"][0]["UK_KEY"] });
                // get_new_data still has two entries, as many as arrived before the loss.
                Assert.Equal(2, ((object[])open["get_new_data"]).Length);
                Assert.True(Check("HSGMATDT01_REVERT_CHECK_LOST", house, "F", "MVMT_DT", D, ("BRDR_ID", id), ("LOST_TP", 0)));
            }, () => Post("HSGMATDT01_LOST_INSERT", new { BRDR_LOST_DEL = LossDel(house) }));
        }

        [Fact]
        public void RevertingOneOfTwoLossesGivesThatBreederBack()
        {
            var house = House();
            var ids = Arrive(house, "F", 3);
            var counts = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, DIED_TOT = 1, DSCRD_TOT = 1, NET_QTY = 1 } };
            // Three F arrive; one dies (type 0) and one is discarded (type 1), leaving net 3 - 2 =
            // 1.
            Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts, BRDR_LOST = new[] { Loss(house, ids[0], 0), Loss(house, ids[1], 1) }, TXN_HSG_MATE_REDUCE = counts, BRDR_LOST_DEL = LossDel(house) });
            // The second save keeps only the discard and sends no daily rows, so the sheet must
            // undo the dropped death on its own: died 0, discarded 1, net 2.
            Post("HSGMATDT01_LOST_INSERT", new { BRDR_LOST = new[] { Loss(house, ids[1], 1) }, BRDR_LOST_DEL = LossDel(house) });
            var f = Row(house, "F");
            Assert.Equal(new object[] { 0, 1, 2 }, new object[] { f["DIED_TOT"], f["DSCRD_TOT"], f["NET_QTY"] });
            // The breeder whose loss was dropped is back at ACTV_ST 0.
            Assert.Equal(0, Post("HSGMATDT01_BRDR_MVMT_DETAIL", new { SITE_ID = "S01", HSG_ID = house, BRDR_ID = ids[0] })["data"]["ACTV_ST"]);
        }

        /// <summary>A loss saved on a day without a movement row of its breeder (here one that arrives the day after) is
        /// reverted as the others are: when the day's list drops it, and when the list is cleared.</summary>
        [Fact]
        public void LossWithoutAMovementRowOfItsDayReverts()
        {
            // id arrives on Before with two others; late arrives on After, so on D it has no
            // movement row of that day.
            string house = House(), id = Arrive(house, "F", 3)[0], late = Arrive(house, "F", 1, day: After)[0];
            var counts = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, DIED_TOT = 1, DSCRD_TOT = 1, NET_QTY = 1 } };
            var both = new { TXN_HSG_MATE = counts, BRDR_LOST = new[] { Loss(house, id, 0), Loss(house, late, 1) }, TXN_HSG_MATE_REDUCE = counts, BRDR_LOST_DEL = LossDel(house) };
            // Saving both, dropping late's loss, saving both again and clearing all must each
            // revert cleanly; at the end no loss is listed and id is back in the house on After.
            Post("HSGMATDT01_LOST_INSERT", both);
            Post("HSGMATDT01_LOST_INSERT", new { BRDR_LOST = new[] { Loss(house, id, 0) }, BRDR_LOST_DEL = LossDel(house) });
            Post("HSGMATDT01_LOST_INSERT", both);
            Post("HSGMATDT01_LOST_INSERT", new { BRDR_LOST_DEL = LossDel(house) });
            Assert.Empty((object[])Post("HSGMATDT01_SELECT_BRDRLOST", new { SITE_ID = "S01", HSG_ID = house, LOST_DT = D, GND = "F" })["get_brdr_lost"]);
            Assert.Contains(id, Residents(house));
        }

        /// <summary>Saving the F loss and move dialogs, with an entry and then with none, keeps the day's M loss and M move.</summary>
        [Fact]
        public void SavingOneGendersLossesAndMovesKeepsTheOtherGenders()
        {
            string house = House(), dest = House(), f = Arrive(house, "F", 3)[0];
            var ms = Arrive(house, "M", 2);
            // One M moves to dest with no daily rows, then one M and one F are lost, each save
            // carrying only its own gender's rows.
            Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(house, dest, ms[1]) }, BRDR_MVMT_DEL = MoveDel(house) });
            Func<string, int, object> counts = (gnd, died) => new[] { new { SITE_ID = "S01", HSG_ID = house, GND = gnd, TXN_DT = D, DIED_TOT = died, DSCRD_TOT = 0, NET_QTY = 2 - died } };
            Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts("M", 1), BRDR_LOST = new[] { Loss(house, ms[0], 0) }, TXN_HSG_MATE_REDUCE = counts("M", 1), BRDR_LOST_DEL = LossDel(house) });
            Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts("F", 1), BRDR_LOST = new[] { Loss(house, f, 0) }, TXN_HSG_MATE_REDUCE = counts("F", 1), BRDR_LOST_DEL = LossDel(house) });
            // This F save sends no losses, only the delete key of house and day, which carries no
            // gender; the M loss saved before must survive it.
            Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts("F", 0), TXN_HSG_MATE_REDUCE = counts("F", 0), BRDR_LOST_DEL = LossDel(house) });
            Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(house, dest, f) }, TXN_HSG_MATE_REDUCE = Daily(house, 1, 0, 2), TXN_HSG_MATE_INCREASE = Daily(dest, 0, 1, 1), BRDR_MVMT_DEL = MoveDel(house) });
            // The F move is cleared the same way, and the M move to dest must survive.
            Post("HSGMATDT01_MVMT_INSERT", new { TXN_HSG_MATE_REDUCE = Daily(house, 0, 0, 3), TXN_HSG_MATE_INCREASE = Daily(dest, 0, 0, 0), BRDR_MVMT_DEL = MoveDel(house) });
            Assert.Equal(1, Row(house, "M")["DIED_TOT"]);
            Assert.Single((object[])Post("HSGMATDT01_SELECT_BRDRLOST", new { SITE_ID = "S01", HSG_ID = house, LOST_DT = D, GND = "M" })["get_brdr_lost"]);
            Assert.Single((object[])Post("HSGMATDT01_SELECT_BRDR_MVMT", new { SITE_ID = "S01", HSG_ID = house, MVMT_DT = D, GND = "M" })["BRDR_MVMT_LIST"]);
        }

        /// <summary>A move out and a loss of breeders that arrived three days before the day: each leaves the breeder in one house,
        /// and each reverts.</summary>
        [Fact]
        public void MoveOutAndLossOfBreedersThatArrivedDaysBeforeLeaveTheHouseAndRevert()
        {
            string house = House(), dest = House();
            // Three F arrive on Early, three days before D, so their movement rows lie days before
            // the entries.
            var ids = Arrive(house, "F", 3, day: Early);
            SavedThenReverted(new[] { house, dest }, () =>
            {
                Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(house, dest, ids[0]) }, TXN_HSG_MATE_REDUCE = Daily(house, 1, 0, 2),
                    TXN_HSG_MATE_INCREASE = Daily(dest, 0, 1, 1), BRDR_MVMT_DEL = MoveDel(house) });
                var counts = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, DIED_TOT = 1, DSCRD_TOT = 0, NET_QTY = 1 } };
                Post("HSGMATDT01_LOST_INSERT", new { TXN_HSG_MATE = counts, BRDR_LOST = new[] { Loss(house, ids[1], 0) }, TXN_HSG_MATE_REDUCE = counts, BRDR_LOST_DEL = LossDel(house) });
                // On After, the house keeps only the third breeder: the first moved to dest and
                // the second was lost.
                Assert.Equal(new[] { ids[2] }, Residents(house));
                Assert.Equal(new[] { ids[0] }, Residents(dest));
            }, () =>
            {
                // The loss is cleared before the moves; both houses' counts and residents must
                // then be as they were before.
                Post("HSGMATDT01_LOST_INSERT", new { BRDR_LOST_DEL = LossDel(house) });
                Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT_DEL = MoveDel(house) });
            });
            Assert.Equal(ids.OrderBy(i => i), Residents(house));
            Assert.Empty(Residents(dest));
        }

        /// <summary>Saving a house's moves reverts only that house's moves of the day: to two destinations, and beside another
        /// house's moves into the same destination.</summary>
        [Fact]
        public void MoveRevertsTouchOnlyTheEditedHousesMoves()
        {
            string house = House(), other = House(), dest = House(), dest2 = House();
            // Two F arrive in house and one in other, all on Early; dest and dest2 start empty.
            var ids = Arrive(house, "F", 2, day: Early);
            var others = Arrive(other, "F", 1, day: Early);
            // Moving one breeder to each destination and then clearing must bring both back to
            // house.
            Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(house, dest, ids[0]), Move(house, dest2, ids[1]) }, BRDR_MVMT_DEL = MoveDel(house) });
            Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT_DEL = MoveDel(house) });
            Assert.Equal(ids.OrderBy(i => i), Residents(house));
            // other's move into dest leaves other at net 0 and gives dest 1.
            Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(other, dest, others[0]) }, TXN_HSG_MATE_REDUCE = Daily(other, 1, 0, 0),
                TXN_HSG_MATE_INCREASE = Daily(dest, 0, 1, 1), BRDR_MVMT_DEL = MoveDel(other) });
            // The saved move of both of house's breeders gives dest 3 received and net 3: its one
            // from other plus these two.
            SavedThenReverted(new[] { house, other, dest }, () => Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = ids.Select(i => Move(house, dest, i)),
                TXN_HSG_MATE_REDUCE = Daily(house, 2, 0, 0), TXN_HSG_MATE_INCREASE = Daily(dest, 0, 3, 3), BRDR_MVMT_DEL = MoveDel(house) }), () =>
            {
                // Replacing house's moves with a single move must drop only house's second move:
                // dest then holds ids[0] and other's breeder.
                Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT = new[] { Move(house, dest, ids[0]) }, BRDR_MVMT_DEL = MoveDel(house) });
                Assert.Equal(new[] { ids[0], others[0] }.OrderBy(i => i), Residents(dest));
                // Clearing house's moves brings the counts back, while other's move into dest
                // stays, so the compared counts match the first reading.
                Post("HSGMATDT01_MVMT_INSERT", new { BRDR_MVMT_DEL = MoveDel(house) });
            });
        }

        object Insmn(string house, string sow, string boar) => new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = D, AVY_BRDR_INSMN_ID = 1, BRDR_FML_ID = sow, GGP_F = 0, BRDR_ML_ID = boar };

        /// <summary>The insemination save of the sows: the X row gains them and the F row loses them.</summary>
        void Inseminate(string house, string boar, params string[] sows) =>
            Post("HSGMATDT01_INSMN_INSERT", new
            {
                TXN_HSG_MATE = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = D, INSMN_TOT = sows.Length, NET_QTY = sows.Length } },
                AVY_BRDR_INSMN = sows.Select(s => Insmn(house, s, boar)),
                TXN_HSG_MATE_REDUCE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, NET_QTY = 2 - sows.Length } },
                AVY_BRDR_INSMN_DEL = new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = D }
            });

        /// <summary>
        /// The X row's insemination list on D; Statuses reads each sow's BRDR_ST from it as well.
        /// </summary>
        dynamic[] Inseminations(string house) =>
            ((object[])Post("HSGMATDT01_SELECT_BRDR_INSMN", new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = D, GND = "X" })["SelectedData"]).Cast<dynamic>().ToArray();

        [Fact]
        public void InseminationsOfTwoSowsSavedThenRevertedLeaveTheSheetAndTheSowsAsBefore()
        {
            string house = House(), boar = Arrive(house, "M", 1)[0];
            var sows = Arrive(house, "F", 2);
            // Saving the sheet first gives D stored daily rows for the insemination save to
            // change.
            SaveSheet(house);
            var open = Post("HSGMATDT01_SELECT_BRDR_INSMN", new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = D, GND = "X" });
            // Three breeders arrived, one M and two F, and the dialog's choice list has three
            // entries.
            Assert.Equal(3, ((object[])open["DdlData"]).Length);
            Assert.True(Check("HSGMATDT01_ADD_CHECK_INSMN", house, "X", "MVMT_DT", D));
            SavedThenReverted(new[] { house }, () =>
            {
                Inseminate(house, boar, sows);
                Assert.Equal(sows.OrderBy(s => s), Inseminations(house).Select(i => (string)i["BRDR_FML_ID"]).OrderBy(s => s));
                // An inseminated sow has BRDR_ST 6, and its breeder detail shows gender X,
                // matching the X row that gained it.
                Assert.Equal(new object[] { 6, "X" }, new object[] { Inseminations(house)[0]["BRDR_ST"], Post("BRDR_DETAIL", new { BRDR_ID = sows[0] })["Brdr_Detail"]["GND"] });
                Assert.True(Check("HSGMATDT01_REVERT_CHECK_INSMN", house, "X", "MVMT_DT", D, ("BRDR_ID", sows[0])));
            }, () => Post("HSGMATDT01_INSMN_INSERT", new
            {
                TXN_HSG_MATE = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = D, INSMN_TOT = 0, NET_QTY = 0 } },
                TXN_HSG_MATE_REDUCE = new[] { new { SITE_ID = "S01", HSG_ID = house, GND = "F", TXN_DT = D, NET_QTY = 2 } },
                AVY_BRDR_INSMN_DEL = new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = D }
            }));
            // The revert sends the X row at 0, the F row back at net 2 and only the delete key;
            // the list is then empty and the sow's gender is F again.
            Assert.Empty(Inseminations(house));
            Assert.Equal("F", Post("BRDR_DETAIL", new { BRDR_ID = sows[0] })["Brdr_Detail"]["GND"]);
        }

        /// <summary>Status changes on the day after the inseminations; the X row's net stays.</summary>
        void Status(string house, int changes, params (string sow, int st)[] sows) =>
            Post("HSGMATDT01_INSMNST_INSERT", new
            {
                TXN_HSG_MATE = new[] { new { SITE_ID = "S01", HSG_ID = house, TXN_DT = After, CHG_ST = changes, NET_QTY = 2 } },
                AVY_BRDR_INSMN = sows.Select(s => new { SITE_ID = "S01", HSG_ID = house, BRDR_FML_ID = s.sow, BRDR_ST = s.st, BRDR_ST_CHG_DATE = After }),
                AVY_BRDR_INSMN_DEL = new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = After }
            });

        /// <summary>
        /// Status changes saved on After are expected to show in the insemination list of D, which
        /// is where this reads each sow's BRDR_ST.
        /// </summary>
        int?[] Statuses(string house, string[] sows) => sows.Select(s => (int?)Inseminations(house).Single(i => i["BRDR_FML_ID"] == s)["BRDR_ST"]).ToArray();

        [Fact]
        public void StatusChangesSavedThenRevertedOneByOneLeaveTheSheetAndTheSowsAsBefore()
        {
            string house = House(), boar = Arrive(house, "M", 1)[0];
            var sows = Arrive(house, "F", 2);
            SaveSheet(house);
            // Status changes need inseminated sows, so the sheet is saved and both sows are
            // inseminated on D first.
            Inseminate(house, boar, sows);
            var open = Post("HSGMATDT01_SELECT_BRDR_INSMNST", new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = After, GND = "X" });
            // The status dialog on After lists three entries, as many as the breeders that
            // arrived.
            Assert.Equal(3, ((object[])open["Brdr_list"]).Length);
            Assert.True(Check("HSGMATDT01_ADD_CHECK_INSMNST", house, "X", "MVMT_DT", After));
            // The counts are compared on After, the day of the status changes.
            SavedThenReverted(new[] { house }, () =>
            {
                Status(house, 2, (sows[0], 8), (sows[1], 7));
                Assert.Equal(new int?[] { 8, 7 }, Statuses(house, sows));
                open = Post("HSGMATDT01_SELECT_BRDR_INSMNST", new { SITE_ID = "S01", HSG_ID = house, INSMN_DT = After, GND = "X" });
                Assert.Equal(2, ((object[])open["Brdr_instmn_list"]).Length);
                Assert.True(Check("HSGMATDT01_REVERT_CHECK_INSMNST", house, "X", "MVMT_DT", After, ("BRDR_ID", sows[1])));
            }, () =>
            {
                Status(house, 1, (sows[0], 8));
                // Saving again with the first sow alone must return the dropped second sow from 7
                // to its insemination status, 6.
                Assert.Equal(new int?[] { 8, 6 }, Statuses(house, sows));
                // Saving with no sows and no changes clears the day, so both sows read 6 again.
                Status(house, 0);
            }, After);
            Assert.Equal(new int?[] { 6, 6 }, Statuses(house, sows));
        }
    }
}
