/*
 * Tests of the PS breeder pages under Breeding/BPS: search, add, edit, and the Excel import with
 * its template download. Workbook builds a minimal one-sheet .xlsx in memory from rows such as
 * Headers and Row. Upload posts it to BRDBPSDT04_Check_Upload and parses the answer into a list of
 * messages with ACTION Y or N. BRDBPSDT04_INSERT then merges what the check staged into the
 * breeder table, which Search reads back. Ear gives each test fresh ear numbers, so runs over the
 * same database do not meet each other's rows.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace WelnoMex.Tests
{
    public class BreedingTests
    {
        const string Bps = "Breeding/BPS/";
        /// <summary>
        /// The fifteen header cells of the import sheet, in the order Row fills its cells; the
        /// downloaded template must carry exactly these.
        /// </summary>
        static readonly string[] Headers = { "ลำดับ", "พันธุ์", "เบอร์หู", "ระดับเลือด", "เบอร์พ่อ", "เบอร์แม่", "วันเกิด", "เต้านม L", "เต้านม R",
            "สถานะ", "โปรแกรมวัคซีน", "รหัสฟาร์มต้นทาง", "เล้ารุ่นพันธุ์", "วันที่บันทึก", "รหัสฟาร์มปลายทาง" };

        /// <summary>
        /// T followed by length - 1 upper-case hex digits of a new GUID, so Ear(5) has five
        /// characters; length may run from 1 to 33.
        /// </summary>
        static string Ear(int length) => "T" + Guid.NewGuid().ToString("N").Substring(0, length - 1).ToUpperInvariant();

        /// <summary>
        /// The third cell is the ear number and the thirteenth the house. The tests read back
        /// 2024-02-01 as the birth date, 2024-07-01 as the import date, S01 as DEST_SITE_ID and the
        /// ninth cell, 6, as BRST_RGHT.
        /// </summary>
        static string[] Row(string no, string ear, string house = "P01-RB1") =>
            new[] { no, "LW", ear, "100", "B1", "S1", "2024-02-01", "7", "6", "A", "V1", "P01", house, "2024-07-01", "S01" };

        /// <summary>A one-sheet .xlsx: numbers as number cells, the rest as inline strings.</summary>
        static byte[] Workbook(params string[][] rows)
        {
            // A value that double.TryParse accepts, such as "1", "100" or "7", becomes a number
            // cell. Anything else (ear numbers, dates, codes) becomes an inline string, so no
            // shared-strings part is needed.
            var sheet = string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(v => double.TryParse(v, out _)
                ? "<c><v>" + v + "</v></c>" : "<c t=\"inlineStr\"><is><t>" + v + "</t></is></c>")) + "</row>"));
            // The smallest package a reader follows: content types, the root relationship to
            // xl/workbook.xml, one sheet named PS, and that sheet's relationship to sheet1.xml.
            var parts = new (string, string)[] {
                ("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/></Types>"),
                ("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>"),
                ("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"PS\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>"),
                ("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>"),
                ("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + sheet + "</sheetData></worksheet>") };
            var stream = new MemoryStream();
            // The archive is disposed before ToArray so its central directory is written; ToArray
            // still reads the MemoryStream after the archive has closed it. UTF8Encoding(false)
            // writes each part without a byte order mark.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                foreach (var (name, text) in parts)
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(text);
            return stream.ToArray();
        }

        static dynamic Upload(Site site, byte[] file, string extension = ".xlsx")
        {
            // The file goes in the excelfile field under a fresh GUID name on each call, so
            // uploads from different tests do not share a file name.
            var form = new MultipartFormDataContent { { new ByteArrayContent(file), "excelfile", "ps-" + Guid.NewGuid().ToString("N") + extension } };
            return Site.Parse(site.Send(Bps + "BRDBPSDT04_Check_Upload", form));
        }

        /// <summary>
        /// Posts the filters and returns the MAS_BRDR_ALL list of the answer.
        /// </summary>
        static dynamic Search(Site site, params (string, string)[] filters) =>
            Site.Parse(site.Post(Bps + "MASBPSDT01_SELECT", filters))["MAS_BRDR_ALL"];

        /// <summary>
        /// Adds a breeder at P01/P01-RB1, born 2024-01-15 and received 2024-06-01, which are the
        /// dates the search tests filter on; returns the saved record.
        /// </summary>
        static dynamic Add(Site site, string ear) =>
            Site.Parse(site.Post(Bps + "MASBPSDT02_INSERT", ("SITE_ID_ORIG", "P01"), ("HSG_ID_ORIG", "P01-RB1"), ("BRDR_ID", ear), ("GNE", "LW"),
                ("GND", "F"), ("DOB", "2024-01-15"), ("BRST_LEFT", "7"), ("DT_RCVD", "2024-06-01"), ("ST", "A")));

        [Fact]
        public void HomeLinksTheBreedingPages()
        {
            var page = new Site().SignIn().Get("Breeding/Home/Index");
            foreach (var action in new[] { "MASBPSDT01", "MASBPSDT02", "BRDBPSDT04" })
                Assert.Contains("/Breeding/BPS/" + action, page);
        }

        [Fact]
        public void SearchFindsPsBreedersBySiteHouseEarNumberAndDates()
        {
            var site = new Site().SignIn();
            Assert.Contains("name=\"searchImportDate\"", site.Get(Bps + "MASBPSDT01"));
            var ear = Ear(9);
            Add(site, ear);
            var found = Search(site, ("searchSiteId", "P01"), ("searchHousingId", "P01-RB1"), ("searchBreederId", ear),
                ("searchDateOfbirth", "2024-01-15"), ("searchImportDate", "2024-06-01"));
            Assert.Equal(ear, Assert.Single(found)["BRDR_ID"]);
            // An import date one day off finds nothing, so that filter matches the exact day.
            Assert.Empty(Search(site, ("searchBreederId", ear), ("searchImportDate", "2024-06-02")));
        }

        [Fact]
        public void AddSavesAPsBreeder()
        {
            var site = new Site().SignIn();
            Assert.Contains("value=\"P01\"", site.Get(Bps + "MASBPSDT02"));
            var ear = Ear(9);
            var saved = Add(site, ear);
            // The answer is the saved row: a new key, type PS, and the ear number copied to
            // BRDR_ID_USED.
            Assert.True(saved["BRDR_ALL_SK"] > 0);
            Assert.Equal("PS", saved["BRDR_TP"]);
            Assert.Equal(ear, saved["BRDR_ID_USED"]);
        }

        [Fact]
        public void EditChangesTheBreeder()
        {
            var site = new Site().SignIn();
            var ear = Ear(9);
            int sk = Add(site, ear)["BRDR_ALL_SK"];
            // The edit page is keyed by BRDR_ALL_SK and shows the current ear number.
            Assert.Contains("value=\"" + ear + "\"", site.Get(Bps + "MASBPSDT03?BRDR_ALL_SK=" + sk));
            var edited = Ear(9);
            site.Post(Bps + "MASBPSDT03_UPDATE", ("BRDR_ALL_SK", sk.ToString()), ("SITE_ID_ORIG", "P01"), ("HSG_ID_ORIG", "P01-RB1"),
                ("BRDR_ID", edited), ("GND", "F"), ("DOB", "2024-01-20"), ("VACCINE", "V2"));
            // Found by the new ear number and birth date with the same key, so the update changed
            // the row rather than adding one.
            var row = Assert.Single(Search(site, ("searchBreederId", edited), ("searchDateOfbirth", "2024-01-20")));
            Assert.Equal(sk, row["BRDR_ALL_SK"]);
            Assert.Equal("V2", row["VACCINE"]);
        }

        [Fact]
        public void ImportStagesEveryRowOfTheSheetAndMergesThemAsPsBreeders()
        {
            var site = new Site().SignIn();
            Assert.Contains("name=\"excelfile\"", site.Get(Bps + "BRDBPSDT04"));
            // Five characters is the longest ear number the import accepts.
            string ear1 = Ear(5), ear2 = Ear(5), refused = Ear(5);
            // Row 3 has an empty house, so the check answers one N message naming that row and its
            // ear.
            var answer = Upload(site, Workbook(Headers, Row("1", ear1), Row("2", ear2), Row("3", refused, house: "")));
            var message = Assert.Single(answer);
            Assert.Equal(new object[] { "N", "3", refused }, new object[] { message["ACTION"], message["BRDR_NO"], message["BRDR_ID"] });

            // Without the bad row the check answers a single Y, and only then is INSERT posted.
            Assert.Equal("Y", Assert.Single(Upload(site, Workbook(Headers, Row("1", ear1), Row("2", ear2))))["ACTION"]);
            site.Post(Bps + "BRDBPSDT04_INSERT");
            foreach (var ear in new[] { ear1, ear2 })
            {
                var row = Assert.Single(Search(site, ("searchSiteId", "P01"), ("searchHousingId", "P01-RB1"), ("searchBreederId", ear),
                    ("searchDateOfbirth", "2024-02-01"), ("searchImportDate", "2024-07-01")));
                // The ninth cell arrives as the number 6 in BRST_RGHT, and each merged row is PS
                // with destination S01.
                Assert.Equal(new object[] { "PS", "S01", 6 }, new object[] { row["BRDR_TP"], row["DEST_SITE_ID"], row["BRST_RGHT"] });
            }
            // The refused ear reaches the breeder table through neither upload.
            Assert.Empty(Search(site, ("searchBreederId", refused)));
        }

        [Fact]
        public void ImportOfAKnownEarNumberUpdatesThatBreeder()
        {
            var site = new Site().SignIn();
            var ear = Ear(5);
            Upload(site, Workbook(Headers, Row("1", ear)));
            site.Post(Bps + "BRDBPSDT04_INSERT");
            var again = Row("1", ear);
            // The same ear with a different breed cell: the second merge updates that breeder's
            // GNE instead of adding a row.
            again[1] = "LR";
            Assert.Equal("Y", Assert.Single(Upload(site, Workbook(Headers, again)))["ACTION"]);
            site.Post(Bps + "BRDBPSDT04_INSERT");
            Assert.Equal("LR", Assert.Single(Search(site, ("searchBreederId", ear)))["GNE"]);
        }

        [Theory]
        [InlineData("duplicate", "เบอร์หู. is duplication in excel file.")]
        [InlineData("too long", "เบอร์หู. must be less than or equal to 5 of length.")]
        [InlineData("not Excel", "Error! Can not read data! Please check your data type or change your file.")]
        [InlineData("not .xls", "Warning! Please select .xls, .xlsx file !")]
        public void ImportRefusesTheSheet(string fault, string remark)
        {
            var site = new Site().SignIn();
            // Ear(6) is one character over the length limit; the duplicate case puts the same ear
            // in rows 1 and 2.
            var ear = fault == "too long" ? Ear(6) : Ear(5);
            var file = fault == "duplicate" ? Workbook(Headers, Row("1", ear), Row("2", ear)) : Workbook(Headers, Row("1", ear));
            // Bytes that are no zip package at all, under an .xlsx name.
            if (fault == "not Excel") file = Encoding.UTF8.GetBytes("not a workbook");
            // The .csv name draws the extension warning.
            var message = Assert.Single(Upload(site, file, fault == "not .xls" ? ".csv" : ".xlsx"));
            Assert.Equal(new object[] { "N", remark }, new object[] { message["ACTION"], message["REMARK"] });
            // The two file-level faults name no ear; the row faults name the offending one.
            if (fault != "not Excel" && fault != "not .xls") Assert.Equal(ear, message["BRDR_ID"]);
        }

        [Fact]
        public void ImportReadsAndDeletesOnlyAFileOfItsUploadFolder()
        {
            var site = new Site().SignIn();
            var outside = Path.Combine(Path.GetTempPath(), "ps-" + Guid.NewGuid().ToString("N") + ".xlsx");
            File.WriteAllText(outside, "not a workbook");
            try
            {
                // The verify page and the upload post both name, by full path, a file outside the
                // upload folder. Each answers 404, and the file is left in place.
                Assert.Equal(404, (int)site.GetResponse(Bps + "BRDBPSDT04_Verify?filesNM=ps.xlsx&path=" + Uri.EscapeDataString(outside)).StatusCode);
                Assert.Contains(": 404", Assert.Throws<Exception>(() => site.Post(Bps + "BRDBPSDT04_UPLOAD", ("excelfile", "ps.xlsx"), ("path", outside))).Message);
                Assert.True(File.Exists(outside));
            }
            finally { File.Delete(outside); }
        }

        [Fact]
        public async Task TemplateDownloadHasTheImportHeadersAndOutlivesItsImport()
        {
            var site = new Site().SignIn();
            // The second round checks that the template served after an import is still there with
            // the same headers.
            for (var i = 0; i < 2; i++)
            {
                var response = site.GetResponse(Bps + "DownloadAttachFile?FileNM=BRDBPSDT04_Template.xlsx");
                Assert.Equal("application/vnd.ms-excel", response.Content.Headers.ContentType.MediaType);
                var file = await response.Content.ReadAsByteArrayAsync();
                // The <t> texts of sheet1.xml must equal Headers in order, so the template's
                // headers are inline strings and it has no other text cells.
                using (var zip = new ZipArchive(new MemoryStream(file)))
                using (var sheet = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()))
                    Assert.Equal(Headers, Regex.Matches(sheet.ReadToEnd(), "<t>(.*?)</t>").Cast<Match>().Select(m => m.Groups[1].Value));
                // The downloaded template imported under its own name: the upload must not replace or delete it.
                site.Send(Bps + "BRDBPSDT04_Check_Upload", new MultipartFormDataContent { { new ByteArrayContent(file), "excelfile", "BRDBPSDT04_Template.xlsx" } });
                site.Post(Bps + "BRDBPSDT04_INSERT");
            }
            // A file name that climbs out of the attachment folder is answered with 404.
            Assert.Equal(404, (int)site.GetResponse(Bps + "DownloadAttachFile?FileNM=../Web.config").StatusCode);
        }
    }
}
