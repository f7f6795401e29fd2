/*
 * Integration tests that sign in to the running site, seed breeders and house stock rows straight
 * into the PostgreSQL database, post transfers through the Transfer/MVT pages, and then check both
 * the pages and the database tables. Most tests start from Record, which seeds two gilts and two
 * houses' rows for a random far-future day, reads the proposed document number and saves the
 * transfer. Move does the same for a single breeder between any two houses. Stock and Scalar read
 * the results back over a fresh connection. Rows parses the list endpoints' JSON into dynamic
 * rows.
 */
using System;
using System.Linq;
using Npgsql;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// Breeder transfers (Transfer/MVT) and the movement reports (Transfer/RPT). The breeders, where they stand
    /// and the houses' daily stock rows are written here: the Breeding and Housing jobs that write them are not
    /// in the program yet. Each transfer is on a day of its own, so its stock rows are its own.
    /// </summary>
    public class MovementTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own freshly signed-in
        /// site.
        /// </summary>
        readonly Site site = new Site().SignIn();

        /// <summary>
        /// Date is kept as a yyyy-MM-dd string because it is posted as MVMT_DT and bound as a
        /// timestamp parameter.
        /// </summary>
        class Transfer { public string Doc, Date; public string[] Breeders; }

        /// <summary>
        /// The table name is concatenated because SQL parameters cannot name a table. Only the
        /// house and the day are bound.
        /// </summary>
        static int Stock(string table, string house, string date) =>
            Convert.ToInt32(Scalar("SELECT net_qty FROM " + table + " WHERE hsg_id = @p0 AND txn_dt = @p1::timestamp", house, date));

        /// <summary>
        /// Binds the values positionally as p0, p1 and so on, and returns the first column of the
        /// first row. PostgreSQL count(*) is bigint, so counts come back as long, which is why
        /// tests compare them with 0L and 2L.
        /// </summary>
        static object Scalar(string sql, params object[] values)
        {
            using (var c = new NpgsqlConnection(Db.ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, c))
            {
                for (var i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("p" + i, values[i]);
                c.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The upper-case member names form the JSON shape the movement insert endpoints read. The
        /// site is fixed to S01, and the arrival date matches the one Gilt seeds.
        /// </summary>
        static object Row(Transfer t, string brdr, string from, string to) => new
        {
            DOC_CODE = t.Doc, SITE_ID = "S01", HSG_ID = from, DEST_HSG_ID = to, BRDR_ID = brdr, MVMT_DT = t.Date, NEW_ARRV_DT = "2024-01-10"
        };

        /// <summary>
        /// Seeds a breeder's master row and a brdr_mvmt row with mvmt_tp 0 that stands it in
        /// `house`, both under site S01. The defaults give a gilt (gender B) in S01-R1.
        /// </summary>
        static void Gilt(string b, string gnd = "B", string house = "S01-R1")
        {
            Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_tp, gnd, crt_dt) VALUES (@p0, 'PS', @p1, now())", b, gnd);
            Db.Execute("INSERT INTO brdr_mvmt (mvmt_tp, brdr_id, brdr_tp, site_id, hsg_id, new_arrv_dt, mvmt_dt, actv_st, crt_usr_id, crt_dt) " +
                       "VALUES (0, @p0, 'PS', 'S01', @p1, '2024-01-10', '2024-01-10', 0, 1, now())", b, house);
        }

        /// <summary>A new breeder of gender `gnd` standing in `from`, moved on a day of its own to `to`; that day.</summary>
        string Move(string gnd, string from, string to, string fromTp, string toTp, Action<string> sheets)
        {
            // Picking a random day within 300000 days of 2100-01-01 makes it very unlikely that
            // two tests share a day, so the per-day stock rows checked later are this transfer's
            // alone. The document number must be read from the new-transfer form before posting.
            var t = new Transfer { Doc = Proposed(), Date = new DateTime(2100, 1, 1).AddDays(new Random().Next(300000)).ToString("yyyy-MM-dd") };
            var b = "G" + Guid.NewGuid().ToString("N").Substring(0, 9);
            Gilt(b, gnd, from);
            // The caller seeds the houses' stock rows for the transfer day here, before the post,
            // so the transfer has rows to adjust.
            sheets(t.Date);
            // FORM_HSG_TP is spelled as the endpoint expects it. The two type codes tell the
            // server which house tables to move stock between.
            site.PostJson("Transfer/MVT/TFRMVTDT02_MVMT_INSERT", new { BRDR_MVMT = new[] { Row(t, b, from, to) }, FORM_HSG_TP = fromTp, TO_HSG_TP = toTp });
            return t.Date;
        }

        /// <summary>
        /// Two gilts (gender B) standing in S01-R1, moved to the mating house S01-A1 on a day of their own, whose sheet rows
        /// (10 and 5 standing) are saved that day, or the day before when `savedBefore`.
        /// </summary>
        Transfer Record(bool savedBefore = false)
        {
            // The breeder IDs share this tag and end in 1 and 2, so they already sort in order.
            // Tests rely on that when they compare t.Breeders with IDs ordered by OrderBy.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var t = new Transfer
            {
                Date = new DateTime(2100, 1, 1).AddDays(new Random().Next(300000)).ToString("yyyy-MM-dd"),
                Breeders = new[] { "G" + tag + "1", "G" + tag + "2" }
            };
            foreach (var b in t.Breeders) Gilt(b);
            // With savedBefore the sheet rows land on the previous day, which leaves the transfer
            // day with no rows of its own.
            var sheet = savedBefore ? DateTime.Parse(t.Date).AddDays(-1).ToString("yyyy-MM-dd") : t.Date;
            // S01-R1 starts at 10 and S01-A1 at 5. Moving the two gilts should leave 10 - 2 = 8
            // and 5 + 2 = 7, the figures the tests assert.
            Db.Execute("INSERT INTO txn_hsg_rplcmt (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, gnd, new_arrv_dt, new_arrv_qty, tfr_qty, net_qty) " +
                       "VALUES (1, 'S01', 'S01-R1', @p0::timestamp, now(), 'B', '2024-01-10', 10, 0, 10)", sheet);
            Db.Execute("INSERT INTO txn_hsg_mate (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, gnd, fm_rplcmt_qty, tfr_qty, net_qty) " +
                       "VALUES (1, 'S01', 'S01-A1', @p0::timestamp, now(), 'X', 0, 0, 5)", sheet);

            t.Doc = Proposed();
            // The save response parses to the document number, which proves the server used the
            // number the form proposed.
            Assert.Equal(t.Doc, Site.Parse(Save(t)));
            return t;
        }

        /// <summary>
        /// Scrapes the value attribute that follows name="DOC_CODE" on the new-transfer page. If
        /// that marker is absent, indexing [1] throws.
        /// </summary>
        string Proposed() => site.Get("Transfer/MVT/TFRMVTDT02").Split(new[] { "name=\"DOC_CODE\" value=\"" }, StringSplitOptions.None)[1].Split('"')[0];

        /// <summary>
        /// Posts every breeder of t from S01-R1 to S01-A1 with house types R and A. Tests also call
        /// it a second time to resave the same document.
        /// </summary>
        string Save(Transfer t) => site.PostJson("Transfer/MVT/TFRMVTDT02_MVMT_INSERT", new
        {
            BRDR_MVMT = t.Breeders.Select(b => Row(t, b, "S01-R1", "S01-A1")).ToArray(), FORM_HSG_TP = "R", TO_HSG_TP = "A"
        });

        /// <summary>
        /// Fields are tuples rather than a dictionary so a key such as searchSiteid can be sent
        /// more than once. The parsed array under `key` is cast to dynamic so rows can be indexed
        /// by column name.
        /// </summary>
        dynamic[] Rows(string path, string key, params (string, string)[] fields) =>
            ((object[])Site.Parse(site.Post(path, fields))[key]).Cast<dynamic>().ToArray();

        [Fact]
        public void TransferPagesOpenFromTheMenu()
        {
            var home = site.Get("");
            Assert.Contains("/Transfer/MVT/TFRMVTDT01", home);
            Assert.Contains("/Transfer/RPT/TFRRPTDT01", home);
            Assert.Contains("name=\"searchMVtno\"", site.Get("Transfer/MVT/TFRMVTDT01"));
            Assert.Contains("name=\"searchMVtno\"", site.Get("Transfer/RPT/TFRRPTDT01"));
            // The pattern is TRS, the site (S01 or S02), a two-digit year, a dash and a four-digit
            // sequence.
            Assert.Matches("name=\"DOC_CODE\" value=\"TRSS0[12]\\d\\d-\\d{4}\"", site.Get("Transfer/MVT/TFRMVTDT02"));
        }

        [Fact]
        public void ATransferOfASiteOutsideTheUsersAccessIsRefused()
        {
            // 2099-12-31 falls before every random day Record and Move pick, so this row cannot
            // collide with their stock rows.
            var t = new Transfer { Doc = "TRSS0199-9999", Date = "2099-12-31", Breeders = new[] { "G" + Guid.NewGuid().ToString("N").Substring(0, 8) } };
            Gilt(t.Breeders[0]);
            // This user is signed in on S02 only. Posting a transfer for S01 should throw, and no
            // movement should place the gilt in S01-A1.
            var other = new Site().SignInOnSite("S02");
            Assert.Throws<Exception>(() => other.PostJson("Transfer/MVT/TFRMVTDT02_MVMT_INSERT",
                new { BRDR_MVMT = new[] { Row(t, t.Breeders[0], "S01-R1", "S01-A1") }, FORM_HSG_TP = "R", TO_HSG_TP = "A" }));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM brdr_mvmt WHERE brdr_id = @p0 AND hsg_id = 'S01-A1'", t.Breeders[0]));
        }

        [Fact]
        public void RecordingATransferMovesTheBreedersAndBothHousesStock()
        {
            var t = Record();
            // Lists S01's breeder positions and keeps only this transfer's gilts, which must both
            // now stand in S01-A1.
            var standing = Rows("Transfer/MVT/TFRMVTDT02_SELECT_BRDR_MVMT", "data", ("SITE_ID", "S01"))
                .Where(r => t.Breeders.Contains((string)r["BRDR_ID"])).Select(r => (string)r["HSG_ID"]).ToArray();
            Assert.Equal(new[] { "S01-A1", "S01-A1" }, standing);
            Assert.Equal(8, Stock("txn_hsg_rplcmt", "S01-R1", t.Date));
            Assert.Equal(7, Stock("txn_hsg_mate", "S01-A1", t.Date));
            // The next document takes the next number.
            var next = int.Parse(t.Doc.Substring(t.Doc.Length - 4)) + 1;
            // For example, a saved number ending -0041 makes the form propose the same prefix
            // ending -0042.
            Assert.Contains(t.Doc.Substring(0, t.Doc.Length - 4) + next.ToString("D4"), site.Get("Transfer/MVT/TFRMVTDT02"));
        }

        [Fact]
        public void SavingAnOpenedTransferAgainLeavesTheStock()
        {
            var t = Record();
            // The edit page (TFRMVTDT03) shows the house types the transfer was saved with.
            Assert.Contains("from house type R to A", site.Get("Transfer/MVT/TFRMVTDT03?DOC_CODE=" + t.Doc));
            var moved = Rows("Transfer/MVT/TFRMVTDT03_SELECT_BRDR_MVMT", "MVMT_MOLD", ("DOC_CODE", t.Doc));
            Assert.Equal(t.Breeders, moved.Select(r => (string)r["BRDR_ID"]).OrderBy(b => b));
            // Each moved row still reports the source house as HSG_ID, with the destination in
            // DEST_HSG_ID.
            Assert.All(moved, r => Assert.Equal("S01-R1", r["HSG_ID"]));
            // Resaving from the edit page sends no house types. The checks below require the stock
            // to stay at 8 and 7, no replacement row to appear for S01-A1, and the document to
            // keep exactly two movement rows.
            site.PostJson("Transfer/MVT/TFRMVTDT03_MVMT_INSERT", new
            {
                BRDR_MVMT = moved.Select(r => Row(t, (string)r["BRDR_ID"], (string)r["HSG_ID"], (string)r["DEST_HSG_ID"])).ToArray()
            });
            Assert.Equal(8, Stock("txn_hsg_rplcmt", "S01-R1", t.Date));
            Assert.Equal(7, Stock("txn_hsg_mate", "S01-A1", t.Date));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM txn_hsg_rplcmt WHERE hsg_id = 'S01-A1' AND txn_dt = @p0::timestamp", t.Date));
            Assert.Equal(2L, Scalar("SELECT count(*) FROM brdr_mvmt WHERE doc_code = @p0", t.Doc));
        }

        [Fact]
        public void TheProposedNumberIsThisYearsOfTheFirstSite()
        {
            // Characters 3 to 5 of a proposed number are the site code, for example S01 in
            // TRSS01….
            var first = Proposed().Substring(3, 3);
            var lastYear = DateTime.Now.AddYears(-1).ToString("yy");
            // Seeds a last-year document for the first site and then for one other site. After
            // each, the proposal must still use the first site and the current year, so older
            // numbers do not change its prefix.
            foreach (var s in new[] { first, first == "S01" ? "S02" : "S01" })
            {
                Db.Execute("INSERT INTO brdr_mvmt (doc_code, mvmt_tp, brdr_id, brdr_tp, site_id, hsg_id, new_arrv_dt, mvmt_dt, actv_st, crt_usr_id, crt_dt) " +
                           "VALUES ('TRS' || @p0 || @p1 || '-0001', 1, 'N' || @p0, 'PS', @p0, @p0 || '-R1', '2024-01-10', '2024-01-10', 2, 1, now())", s, lastYear);
                Assert.StartsWith("TRS" + first + DateTime.Now.ToString("yy") + "-", Proposed());
            }
        }

        [Fact]
        public void ATransferOnADayWithoutSheetRowsStartsBothHousesFromTheirBalance()
        {
            // The only sheet rows are on the day before. Reaching 8 and 7 again means the transfer
            // day's rows start from the previous balances of 10 and 5.
            var t = Record(savedBefore: true);
            Assert.Equal(8, Stock("txn_hsg_rplcmt", "S01-R1", t.Date));
            Assert.Equal(7, Stock("txn_hsg_mate", "S01-A1", t.Date));
        }

        [Fact]
        public void SavingATransferAgainCountsNoBreederTwice()
        {
            var t = Record();
            // A second save of the same document through the new-transfer endpoint must not
            // subtract or add the two gilts again.
            Save(t);
            Assert.Equal(8, Stock("txn_hsg_rplcmt", "S01-R1", t.Date));
            Assert.Equal(7, Stock("txn_hsg_mate", "S01-A1", t.Date));
        }

        [Fact]
        public void ABreederAddedToATransferMovesBothHousesByTheirTypes()
        {
            var t = Record();
            var page = site.Get("Transfer/MVT/TFRMVTDT03?DOC_CODE=" + t.Doc);
            // On the edit page the movement and arrival dates are read-only, so an added breeder
            // takes the document's day.
            Assert.Matches("name=\"MVMT_DT\"[^>]* readonly", page);
            Assert.Matches("name=\"NEW_ARRV_DT\"[^>]* readonly", page);
            var added = "G" + Guid.NewGuid().ToString("N").Substring(0, 9);
            Gilt(added);
            // Only the added gilt is new in this post, so R1 goes from 8 to 7 and A1 from 7 to 8.
            site.PostJson("Transfer/MVT/TFRMVTDT03_MVMT_INSERT", new { BRDR_MVMT = t.Breeders.Concat(new[] { added }).Select(b => Row(t, b, "S01-R1", "S01-A1")).ToArray() });
            Assert.Equal(7, Stock("txn_hsg_rplcmt", "S01-R1", t.Date));
            Assert.Equal(8, Stock("txn_hsg_mate", "S01-A1", t.Date));
            // A gilt moved into a mating house is counted in txn_hsg_mate, not in txn_hsg_brdr_m.
            Assert.Equal(0L, Scalar("SELECT count(*) FROM txn_hsg_brdr_m WHERE hsg_id = 'S01-A1' AND txn_dt = @p0::timestamp", t.Date));
        }

        [Fact]
        public void AnInseminatedSowMovedToFarrowingLeavesTheMatingHouseAndBecomesPregnant()
        {
            // A sow of gender X goes from mating house S01-A1 (type A) to S01-B1 (type B), with 5
            // standing in S01-A1 that day.
            var day = Move("X", "S01-A1", "S01-B1", "A", "B", d => Db.Execute("INSERT INTO txn_hsg_mate (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, gnd, net_qty) " +
                "VALUES (1, 'S01', 'S01-A1', @p0::timestamp, now(), 'X', 5)", d));
            // 5 - 1 = 4. The decrement stays on the X row and creates no row of another gender.
            Assert.Equal(4, Convert.ToInt32(Scalar("SELECT net_qty FROM txn_hsg_mate WHERE hsg_id = 'S01-A1' AND gnd = 'X' AND txn_dt = @p0::timestamp", day)));
            Assert.Equal(0L, Scalar("SELECT count(*) FROM txn_hsg_mate WHERE hsg_id = 'S01-A1' AND gnd <> 'X' AND txn_dt = @p0::timestamp", day));
            Assert.Equal("P", Scalar("SELECT gnd FROM txn_hsg_frrw WHERE hsg_id = 'S01-B1' AND txn_dt = @p0::timestamp", day));
        }

        [Fact]
        public void ABoarMovedToTheStudIsCountedInTheStudOfItsSiteAndTheSourceRowStays()
        {
            // A boar (M) goes from S01-R1 to the stud house S01-AI1, with a txn_hsg_brdr_m row of
            // 6 seeded on the source house.
            var day = Move("M", "S01-R1", "S01-AI1", "R", "AI", d => Db.Execute("INSERT INTO txn_hsg_brdr_m (usr_id, site_id, hsg_id, txn_dt, rcrd_dt, new_arrv_qty, net_qty) " +
                "VALUES (1, 'S01', 'S01-R1', @p0::timestamp, now(), 0, 6)", d));
            Assert.Equal(6, Convert.ToInt32(Scalar("SELECT net_qty FROM txn_hsg_brdr_m WHERE hsg_id = 'S01-R1' AND txn_dt = @p0::timestamp", day)));
            // The stud row is created under site S01 and counts the one boar as a new arrival,
            // while the source row keeps its 6.
            Assert.Equal("S01 1", Scalar("SELECT site_id || ' ' || new_arrv_qty FROM txn_hsg_brdr_m WHERE hsg_id = 'S01-AI1' AND txn_dt = @p0::timestamp", day));
        }

        [Fact]
        public void TransfersAreFoundBySiteNumberAndDate()
        {
            var t = Record();
            // Sending two sites plus a date range of exactly the transfer day must find this
            // transfer once.
            var found = Rows("Transfer/MVT/TFRMVTDT01_SELECT", "data", ("searchSiteid", "S01"), ("searchSiteid", "S02"),
                ("searchMVtno", t.Doc), ("searchDateForm", t.Date), ("searchDateTo", t.Date));
            Assert.Equal(t.Doc, Assert.Single(found)["DOC_CODE"]);
            Assert.Empty(Rows("Transfer/MVT/TFRMVTDT01_SELECT", "data", ("searchSiteid", "S02"), ("searchMVtno", t.Doc)));
            // The range ends 2099-12-31, before every random day from 2100 on, so the transfer
            // falls outside it.
            Assert.Empty(Rows("Transfer/MVT/TFRMVTDT01_SELECT", "data", ("searchMVtno", t.Doc), ("searchDateTo", "2099-12-31")));
            // A user of S02 alone does not find it, with no site chosen or with S01.
            var other = new Site().SignInOnSite("S02");
            // The empty string searches with no site chosen. The other searches for S01
            // explicitly.
            foreach (var sites in new[] { "", "&searchSiteid=S01" })
                Assert.Empty((object[])Site.Parse(other.Post("Transfer/MVT/TFRMVTDT01_SELECT?searchMVtno=" + t.Doc + sites))["data"]);
            // The report list accepts ALL as the site filter.
            Assert.Single(Rows("Transfer/RPT/TFRRPTDT01_SELECT", "data", ("searchSiteid", "ALL"), ("searchMVtno", t.Doc), ("searchDateForm", t.Date)));
        }

        [Fact]
        public void MovementDetailAndReportsListTheBreedersMoved()
        {
            var t = Record();
            Assert.Contains("from house type R to A", site.Get("Transfer/RPT/TFRRPTDT02?DOC_CODE=" + t.Doc + "&searchSiteid=S01"));
            var rows = Rows("Transfer/RPT/TFRRPTDT02_SELECT", "data", ("searchSiteid", "S01"), ("searchMVtno", t.Doc), ("searchMVMTDT", t.Date));
            Assert.Equal(t.Breeders, rows.Select(r => (string)r["BRDR_ID"]).OrderBy(b => b));
            Assert.All(rows, r => Assert.Equal("S01-R1", r["FROM_HSG_ID"]));
            // The cost report's EXCEL output is checked as HTML table cells: document and site,
            // then from house, to house and the count of 2 breeders.
            var cost = site.Get("Transfer/RPT/MVTCOSRPT01/EXCEL?searchSiteid=S01&searchDocCode=" + t.Doc + "&searchMvmtDate=" + t.Date);
            Assert.Contains("<td>" + t.Doc + "</td><td>S01</td>", cost);
            Assert.Contains("<td>S01-R1</td><td>S01-A1</td><td>2</td>", cost);
            Assert.Contains(t.Breeders[1], site.Get("Transfer/MVT/TFRMVTRT01"));
        }
    }
}
