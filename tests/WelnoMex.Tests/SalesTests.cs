/*
 * Exercises Transfer sales end to end over HTTP. Each Sell call reads the proposed document number
 * from the new-document page, creates a customer, and posts the sale in the form field names that
 * page uses. The tests then read the saved document back through search, the edit page's loaders
 * and the printed delivery notes. The instance's random suffix u ties the customer's account, name
 * and city to the test that made them, so the assertions can find them among other data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace WelnoMex.Tests
{
    /// <summary>
    /// Transfer sales: documents saved as the new-document page posts them (on the number it proposes), searched,
    /// edited and printed as delivery notes. Customers come from the Master pages; the discount rules 1 (weaning)
    /// and 2 (nursery) and the standard prices are seed rows.
    /// </summary>
    public class SalesTests
    {
        const string Sal = "Transfer/SAL/";
        /// <summary>
        /// A fixed sale date that searches, edits and report queries all refer to.
        /// </summary>
        const string Date = "2024-05-02";
        readonly Site site = new Site().SignIn();
        /// <summary>
        /// Eight hex digits of a new Guid, unique per test instance, used in the account number,
        /// customer name and city.
        /// </summary>
        readonly string u = Guid.NewGuid().ToString("N").Substring(0, 8);

        static dynamic Json(string json) => Site.Parse(json);

        /// <summary>
        /// Reads the value of the document-number input on the new-document page, which is the
        /// number the next sale is expected to get.
        /// </summary>
        string Proposed() => Regex.Match(site.Get(Sal + "TFRSALDT02"), "name=\"AVY_SALES_HDR.SALE_DOC_ID\" value=\"([^\"]+)\"").Groups[1].Value;

        /// <summary>A customer with an address, through the Master pages; its account number.</summary>
        string Customer()
        {
            // The address is linked to the customer by its account number. That lets Get_Address
            // and the delivery note show the city.
            site.Post("Master/CST/MASCSTDT02_INSERT", ("AC_NBR", "A" + u), ("NM", "Farm " + u), ("CRT_USR_ID", "1"));
            site.Post("Master/ADR/MASADRDT02_INSERT", ("CS_AC_NBR", "A" + u), ("ADR_NM", "Main"), ("CITY", "City" + u), ("CRT_USR_ID", "1"));
            return "A" + u;
        }

        /// <summary>
        /// Saves a sale of product type 1 (breeders), 2 (weaning) or 3 (nursery) on the proposed number, with the given
        /// lines (house, quantity), a footer with its net amount, and discount rule `discount` (none when 0).
        /// </summary>
        string Sell(int type, string net, int discount, params (string house, string qty)[] lines)
        {
            var doc = Proposed();
            // The array is indexed by type, so only 1, 2 and 3 map to actions. Index 0 is a
            // placeholder.
            var action = new[] { "", "TFRSALDT02_INSERT_BRDR", "TFRSALDT02_INSERT_WNNG", "TFRSALDT02_INSERT_NRS" }[type];
            // Nursery footers are posted as AVY_SALE_FOTR_NRSRY, without the S, and all other
            // types as AVY_SALES_FOTR_WNNG.
            var footer = type == 3 ? "AVY_SALE_FOTR_NRSRY." : "AVY_SALES_FOTR_WNNG.";
            var f = new List<(string, string)> {
                ("AVY_SALES_HDR.SALE_DOC_ID", doc), ("AVY_SALES_HDR.SITE_ID", "S01"), ("AVY_SALES_HDR.SALE_DT", Date),
                ("AVY_SALES_HDR.PD_TP", type.ToString()), ("AVY_SALES_HDR.USR_ID", "1"), ("AVY_SALES_HDR.CST_ID", Customer()),
                ("AVY_SALES_HDR.NET_PRC_AMT", net), (footer + "SALE_DOC_ID", doc), (footer + "PD_TP", type.ToString()),
                (footer + "PD_PER_UNIT", "1500"), (footer + "STD_WGHT", "18"), (footer + "NET_AMT", net) };
            for (var i = 0; i < lines.Length; i++)
                f.AddRange(Line(i, doc, lines[i].house, lines[i].qty));
            // Adds one discount line of rule `discount`. With 0 the sale has no discount line.
            if (discount > 0)
                f.AddRange(new[] { ("AVY_SALES_FOTR_DCN[0].SALE_DOC_ID", doc), ("AVY_SALES_FOTR_DCN[0].DCN_CUST_ID", discount.ToString()),
                    ("AVY_SALES_FOTR_DCN[0].TP_PIG", "2"), ("AVY_SALES_FOTR_DCN[0].DCN_QTY", "1"), ("AVY_SALES_FOTR_DCN[0].TOT_AMT", "50") });
            // The save answers with the document number it stored, and it has to equal the
            // proposed one.
            Assert.Equal(doc, (string)Json(site.Post(Sal + action, f.ToArray()))["SALE_DOC_ID"]);
            return doc;
        }

        /// <summary>
        /// Line i is numbered i + 1, and its breeder id is "B" + doc. The breeder sale test checks
        /// for that id.
        /// </summary>
        static (string, string)[] Line(int i, string doc, string house, string qty) => new[] {
            ("AVY_SALES_DTL[" + i + "].SALE_DOC_ID", doc), ("AVY_SALES_DTL[" + i + "].SEQ", (i + 1).ToString()), ("AVY_SALES_DTL[" + i + "].HSG_ID", house),
            ("AVY_SALES_DTL[" + i + "].BRDR_ID", "B" + doc), ("AVY_SALES_DTL[" + i + "].GND", "F"),
            ("AVY_SALES_DTL[" + i + "].PD_AMT", qty), ("AVY_SALES_DTL[" + i + "].PD_WGHT", "70") };

        /// <summary>
        /// Each loader returns one part of a saved document: details, footer or discount lines.
        /// </summary>
        dynamic Load(string loader, string doc) => Json(site.Get(Sal + "TFRSALDT03_SELECT_" + loader + "?SALE_DOC_ID=" + doc))["data"];

        /// <summary>
        /// HTML entities are decoded so cell text, including the Thai words, can be matched as
        /// plain text.
        /// </summary>
        string Print(string report, string doc) =>
            WebUtility.HtmlDecode(site.Get("Transfer/RPT/" + report + "/EXCEL?searchSiteid=S01&searchDocCode=" + doc + "&searchMvmtDate=" + Date));

        object[] Search(params (string, string)[] fields) => (object[])Json(site.Post(Sal + "TFRSALDT01_SELECT", fields))["data"];

        [Fact]
        public void SearchFindsADocumentBySiteNumberDateAndType()
        {
            // The search page selects S01 by default.
            Assert.Contains("<option value=\"S01\" selected=\"selected\">", site.Get(Sal + "TFRSALDT01"));
            var doc = Sell(2, "3000", 0, ("S01-B1", "2"));
            // Site and product type are each sent twice. A document that matches either value is
            // expected to be found, so exactly one row comes back for this number.
            var row = (dynamic)Assert.Single(Search(("searchSiteid", "S01"), ("searchSiteid", "S02"), ("searchSALno", doc),
                ("searchDateForm", Date), ("searchDateTo", Date), ("searchProductType", "2"), ("searchProductType", "3")));
            Assert.Equal("Farm " + u, row["CST_NM"]);
            Assert.Equal(3000m, (decimal)row["NET_PRC_AMT"]);
            // Each of these searches changes one criterion so it misses the sale: type 3 only, S02
            // only, or a start date after the fixed date. Each has to find nothing.
            Assert.Empty(Search(("searchSALno", doc), ("searchProductType", "3")));
            Assert.Empty(Search(("searchSALno", doc), ("searchSiteid", "S02")));
            Assert.Empty(Search(("searchSALno", doc), ("searchDateForm", "2024-05-03")));
        }

        [Fact]
        public void SearchKeepsToTheUsersSites()
        {
            var doc = Sell(2, "3000", 0, ("S02-B1", "2"));
            // Moves the saved document to S02 directly in the database, since the sale was made on
            // S01.
            Db.Execute("UPDATE avy_sales_hdr SET site_id = 'S02' WHERE sale_doc_id = @p0", doc);
            Assert.Single(Search(("searchSALno", doc)));
            var other = new Site().SignInOnSite("S01");
            // The other session searches first with no site key and then with S02. Neither search
            // may show the S02 document.
            foreach (var sites in new[] { new (string, string)[0], new[] { ("searchSiteid", "S02") } })
                Assert.Empty((object[])Json(other.Post(Sal + "TFRSALDT01_SELECT", sites.Concat(new[] { ("searchSALno", doc) }).ToArray()))["data"]);
        }

        [Fact]
        public void WeaningSaleIsSavedWithItsLinesFooterAndDiscountAndTheNextNumberFollows()
        {
            Assert.Contains("\"HSG_ID\":\"S01-B1\"", site.Get(Sal + "Get_Housing?selectID=2"));
            Assert.Equal(1500m, (decimal)Json(site.Get(Sal + "Get_SalePrice?selectID=2"))["PRC_AMT"]);
            Assert.Equal("Under standard weight", Json(site.Get(Sal + "SELECT_DISCOUNT?selectID=1"))["CASE_OF_DCN"]);
            // A net of 14950 with discount rule 1 and one line of 10 from S01-B1.
            var doc = Sell(2, "14950", 1, ("S01-B1", "10"));
            Assert.Equal("City" + u, Json(site.Get(Sal + "Get_Address?selectID=A" + u))[0]["CITY"]);

            Assert.Equal(10, Assert.Single(Load("WNNG_DETAIL", doc))["PD_AMT"]);
            Assert.Equal(14950m, (decimal)Load("WNNG_FOOTER", doc)["NET_AMT"]);
            Assert.Equal(1, Assert.Single(Load("FDCN", doc))["DCN_CUST_ID"]);
            // Reads the last four characters as the running number. For "...-0007" the next
            // proposal has to be the same prefix plus "0008".
            var number = int.Parse(doc.Substring(doc.Length - 4));
            Assert.Equal(doc.Substring(0, doc.Length - 4) + (number + 1).ToString("D4"), Proposed());
        }

        [Fact]
        public void TheProposedNumberIsThisYearsOfTheFirstSite()
        {
            // The proposal has the form "DO" + site + two-digit year + "-" + four digits, so
            // characters 2 to 4 are the site.
            var first = Proposed().Substring(2, 3);
            // Documents dated last year are inserted for both sites. The proposal still has to
            // carry this year's two digits and the first site.
            var lastYear = DateTime.Now.AddYears(-1).ToString("yy");
            foreach (var s in new[] { first, first == "S01" ? "S02" : "S01" })
            {
                // The inserted number uses the same pattern, with the running number 0001 and last
                // year's digits.
                Db.Execute("INSERT INTO avy_sales_hdr (sale_doc_id, site_id, usr_id, rcrd_dt, sale_dt, pd_tp) VALUES ('DO' || @p0 || @p1 || '-0001', @p0, 1, now(), now(), 2)", s, lastYear);
                Assert.StartsWith("DO" + first + DateTime.Now.ToString("yy") + "-", Proposed());
            }
        }

        [Fact]
        public void NurserySaleKeepsItsFooterPostedUnderTheNameTheActionBinds()
        {
            Assert.Contains("\"HSG_ID\":\"S01-C1\"", site.Get(Sal + "Get_Housing?selectID=3"));
            // Discount rule 2 is posted here together with the footer field names the nursery
            // action binds.
            var doc = Sell(3, "40000", 2, ("S01-C1", "20"));
            Assert.Equal(20, Assert.Single(Load("NRS_DETAIL", doc))["PD_AMT"]);
            var footer = Load("NRS_FOOTER", doc);
            // The standard weight of 18 and the net come back only if the footer posted as
            // AVY_SALE_FOTR_NRSRY was stored.
            Assert.Equal(18m, (decimal)footer["STD_WGHT"]);
            Assert.Equal(40000m, (decimal)footer["NET_AMT"]);
            // The edit page shows the document number as read-only.
            Assert.Contains("value=\"" + doc + "\" readonly=\"readonly\"", site.Get(Sal + "TFRSALDT03?SALE_DOC_ID=" + doc));
        }

        [Fact]
        public void BreederSaleKeepsTheBreedersAndIsShownWithoutSave()
        {
            // Inserts breeder "B" + u as a male so SELECT_BRDR can be checked. The sale lines
            // below use "B" + doc instead.
            Db.Execute("INSERT INTO mas_brdr_all (brdr_id, brdr_tp, gnd) VALUES (@p0, 'PS', 'M')", "B" + u);
            Assert.Equal("M", Json(site.Get(Sal + "SELECT_BRDR?selectID=B" + u))["GND"]);
            // Breeder lines carry no house, so null is posted as the house.
            var doc = Sell(1, "0", 0, (null, "1"), (null, "1"));
            var lines = Load("WNNG_DETAIL", doc);
            Assert.Equal(2, lines.Length);
            // Breeder sale lines are read through the same loader as weaning lines.
            Assert.Equal("B" + doc, lines[0]["BRDR_ID"]);
            var page = site.Get(Sal + "TFRSALDT03?SALE_DOC_ID=" + doc);
            Assert.Contains("Breeders", page);
            // A breeder sale is shown without a submit button.
            Assert.DoesNotContain("type=\"submit\"", page);
        }

        [Fact]
        public void EditChangesTheDateTheSiteAndALineRemovesTheOtherAndEveryDiscount()
        {
            // Two lines, 2 and 3, with discount rule 1. This gives the edit below a second line
            // and a discount to remove.
            var doc = Sell(2, "3000", 1, ("S01-B1", "2"), ("S01-B1", "3"));
            var f = new List<(string, string)> {
                ("AVY_SALES_HDR.SALE_DOC_ID", doc), ("AVY_SALES_HDR.SITE_ID", "S02"), ("AVY_SALES_HDR.SALE_DT", "2024-05-09"),
                ("AVY_SALES_HDR.PD_TP", "2"), ("AVY_SALES_HDR.CST_ID", "A" + u), ("AVY_SALES_FOTR_WNNG.SALE_DOC_ID", doc),
                ("AVY_SALES_FOTR_WNNG.NET_AMT", "4500") };
            f.AddRange(Line(0, doc, "S01-B1", "7"));
            // The posted body holds only one line and no discount fields. That removes the second
            // line and every discount, and it also changes the site and the date.
            Assert.Equal("\"\"", site.Post(Sal + "TFRSALDT03_UPDATE_WNNG", f.ToArray()));

            Assert.Equal(7, Assert.Single(Load("WNNG_DETAIL", doc))["PD_AMT"]);
            Assert.Empty(Load("FDCN", doc));
            Assert.Equal(4500m, (decimal)Load("WNNG_FOOTER", doc)["NET_AMT"]);
            // The new site and date have to find the document in the search, with the edited net.
            Assert.Equal(4500m, (decimal)((dynamic)Assert.Single(Search(("searchSALno", doc), ("searchSiteid", "S02"), ("searchDateForm", "2024-05-09"))))["NET_PRC_AMT"]);
            var page = site.Get(Sal + "TFRSALDT03?SALE_DOC_ID=" + doc);
            Assert.Contains("<option value=\"S02\" selected=\"selected\">", page);
            Assert.Contains("type=\"date\" value=\"2024-05-09\" />", page);
        }

        [Theory]
        [InlineData(2, "WNNG", "AVY_SALES_FOTR_WNNG", "S01-B1")]
        [InlineData(3, "NRS", "AVY_SALE_FOTR_NRSRY", "S01-C1")]
        public void EditRemovingEveryLineSavesTheSaleWithoutLines(int type, string action, string footer, string house)
        {
            var doc = Sell(type, "3000", 0, (house, "2"));
            // The body has no detail fields at all, and the update still has to answer with the
            // empty string.
            Assert.Equal("\"\"", site.Post(Sal + "TFRSALDT03_UPDATE_" + action, ("AVY_SALES_HDR.SALE_DOC_ID", doc), ("AVY_SALES_HDR.SITE_ID", "S01"),
                ("AVY_SALES_HDR.SALE_DT", Date), ("AVY_SALES_HDR.CST_ID", "A" + u), (footer + ".SALE_DOC_ID", doc), (footer + ".NET_AMT", "0")));
            // The document has to remain stored, with no lines.
            Assert.Empty(Load(action + "_DETAIL", doc));
        }

        [Fact]
        public void ASaleSavedBeforeItsLinesKeepsItsFooter()
        {
            // No lines are given, so only the header and footer are posted.
            var doc = Sell(2, "3000", 0);
            Assert.Empty(Load("WNNG_DETAIL", doc));
            // The footer is stored even though no line exists.
            Assert.Equal(3000m, (decimal)Load("WNNG_FOOTER", doc)["NET_AMT"]);
        }

        [Fact]
        public void WeaningDeliveryNoteHoldsTheDocumentAndItsTotalInWords()
        {
            // A net with satang, 21021.50, so the words have to cover both baht and satang.
            var doc = Sell(2, "21021.50", 1, ("S01-B1", "14"));
            var note = Print("SALWNGRPT01", doc);
            Assert.Contains("<td>" + doc + "</td>", note);
            Assert.Contains("<td>Farm " + u + "</td><td>City" + u + "</td>", note);
            // The line row shows the line number, house and quantity.
            Assert.Contains("<td>1</td><td>S01-B1</td><td>14</td>", note);
            Assert.Contains("<td>21021.50</td></tr>", note);
            Assert.Contains("<td>S01</td><td>บริษัท เวลโน จำกัด</td>", note);
            Assert.Contains("<td>สองหมื่นหนึ่งพันยี่สิบเอ็ดบาทห้าสิบสตางค์</td>", note);
        }

        [Theory]
        [InlineData("5", "ห้าบาทถ้วน")]
        [InlineData("11000011", "สิบเอ็ดล้านสิบเอ็ดบาทถ้วน")]
        [InlineData("1000001", "หนึ่งล้านเอ็ดบาทถ้วน")]
        [InlineData("2120.25", "สองพันหนึ่งร้อยยี่สิบบาทยี่สิบห้าสตางค์")]
        public void NurseryDeliveryNoteWritesTheTotalInThaiWords(string net, string words)
        {
            // The same nursery sale is made for each net amount, and only the words of its total
            // are compared.
            var doc = Sell(3, net, 0, ("S01-C1", "20"));
            var note = Print("SALNRSRPT01", doc);
            Assert.Contains("<td>" + doc + "</td>", note);
            Assert.Contains("<td>1</td><td>S01-C1</td><td>20</td>", note);
            // The total has to appear in its own cell, written exactly as the given words.
            Assert.Contains("<td>" + words + "</td>", note);
        }
    }
}
