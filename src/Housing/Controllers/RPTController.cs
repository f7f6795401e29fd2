/*
 * Serves a housing report screen. One action renders the search page with site and housing lists,
 * and one returns the housing of a chosen type as JSON. For each of seven report views there is a
 * pair of actions: one returns filtered rows as JSON, the other renders them through an RDLC local
 * report into a file download. Every query is built the same way: a SELECT on a view starts with
 * WHERE 1=1, each filter that is given appends an AND clause numbered from the current parameter
 * count, and the values go to SqlQuery in that order. Rows are then sorted by TXN_DT, then HSG_ID.
 */
namespace WelnoMex.Areas.Housing.Controllers {
    using WelnoMex.Areas.Housing.Models;
    using WelnoMex.Areas.Master.Models;
    using Microsoft.Reporting.WebForms;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web.Hosting;
    using System.Web.Mvc;

    /// <summary>
    /// Each action uses only its own arguments and the two contexts, so the actions can be called
    /// in any order. The file actions (*RPT01) filter only by site and housing, except NRSRPT01,
    /// which also takes a date range like the JSON actions (*_SELECT).
    /// </summary>
    public class RPTController : Controller
    {
        /// <summary>
        /// Context for the master tables, used for the site and housing lookups; it is created
        /// along with each controller instance.
        /// </summary>
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        /// <summary>
        /// Context for the housing report views; every *_SELECT and *RPT01 action queries one of
        /// its sets with raw SQL.
        /// </summary>
        private FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();

        #region MAIN PAGE
        /* call main page */
        public ActionResult HSGRPTDT01(string searchSiteId, string searchHousingId)
        {
            // Renders the search page and hands the incoming site and housing ids back through
            // ViewBag, so the view can read the current selection.
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            // Site list for the page; the row whose SITE_ID is "HO" is left out and all others are
            // listed.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => s.SITE_ID != "HO").ToList();
            // Only housing with type code "RB" is loaded with the page; GET_HOUSING returns the
            // list for any other type code on request.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(h => h.HSG_TP_CODE== "RB").ToList();
            return View();
        }

        /* up date data when dropdown is changed */
        [HttpGet]            
        public JsonResult GET_HOUSING(string HSGTypeCode)
        {
            // Returns the housing of one type code as a JSON array of {HSG_ID, HSG_CODE}.
            // Projecting to an anonymous type keeps all other columns out of the response, and a
            // code with no match gives an empty array.
            var housing = mas_db.MAS_HSG
                     .Where(h => h.HSG_TP_CODE == HSGTypeCode)
                     .Select(h => new { HSG_ID = h.HSG_ID, HSG_CODE = h.HSG_CODE })
                     .ToList();
            // MVC's JsonResult refuses GET requests unless AllowGet is passed, and this action is
            // marked HttpGet, so the flag is required.
            return Json(housing, JsonRequestBehavior.AllowGet);
        }

        /* select report data and return JSON to ajax success */
        public ActionResult RPLRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Query on the replacement view. WHERE 1=1 lets each optional filter below be
                // appended with the same leading AND, and with no filters the whole view is
                // returned.
                string A = "SELECT * FROM V_RPT_HSG_RPLCMT WHERE 1=1";
                // Values for the placeholders, kept in the order their clauses are appended; each
                // value's index in this list is the number in its @p name.
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    // An empty id and the literal "ALL" both leave the site unfiltered; any other
                    // value must equal SITE_ID.
                    if (searchSiteId != "ALL")
                    {
                        // The number is read before Add, so it equals the value's index. With a
                        // site, housing "ALL" and both dates, the SQL ends in SITE_ID = @p0 …
                        // TXN_DT >= @p1 … TXN_DT <= @p2, and the array holds site, from, to.
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                // ToString on a null DateTime? gives an empty string, so this test passes only
                // when a from-date was given, and .Value below is reached only in that case.
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    // The time of day is dropped, so the lower bound is midnight of the chosen day
                    // and is inclusive.
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    // The upper bound is also cut to midnight and inclusive: a TXN_DT equal to
                    // that midnight is kept, and one with a later time on that day is not.
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                // EF passes plain object values as parameters named p0, p1 and so on, by position.
                // That is why each appended name must follow the list order; the values themselves
                // never enter the SQL text.
                var query = hsg_db.V_RPT_HSG_RPLCMT.SqlQuery(A, sqlParams.ToArray());
                // SqlQuery returns an enumerable rather than a composable query, so the sort runs
                // in memory after all matching rows are read. Rows with the same TXN_DT are
                // ordered by HSG_ID.
                List<V_RPT_HSG_RPLCMT> result = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                // The rows are wrapped as {data: [...]}, so a caller must read them from the data
                // key. AllowGet lets this action answer GET requests.
                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult BRMRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same filter and sort steps as RPLRPTDT01_SELECT, applied to V_RPT_HSG_BRDR_M; a
                // call with no filters returns the whole view.
                string A = "SELECT * FROM V_RPT_HSG_BRDR_M WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                // The two date filters are independent. Giving only a from-date leaves the range
                // open at the top, and a to-date earlier than the from-date matches no rows.
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                // Querying through the V_RPT_HSG_BRDR_M set maps each row to that entity, which
                // the sort below needs for its TXN_DT and HSG_ID.
                var query = hsg_db.V_RPT_HSG_BRDR_M.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_BRDR_M> result = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();
                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult MATRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same four optional filters over V_RPT_HSG_MATE. Clauses are appended in a fixed
                // order (site, housing, from, to), so placeholder numbers shift down when an
                // earlier filter is skipped.
                string A = "SELECT * FROM V_RPT_HSG_MATE WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        // Example: with site "ALL" and housing "H1", this clause becomes HSG_ID =
                        // @p0, because the list was still empty when the site step was skipped.
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                var query = hsg_db.V_RPT_HSG_MATE.SqlQuery(A, sqlParams.ToArray());
                // Sorted by TXN_DT, then HSG_ID, in memory, like the other *_SELECT actions.
                List<V_RPT_HSG_MATE> result = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult FRRRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same filter pattern over V_RPT_HSG_FRRW, returned as JSON rows.
                string A = "SELECT * FROM V_RPT_HSG_FRRW WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    // Each clause starts with its own leading space, so appended clauses never run
                    // together; the trailing space does not affect the SQL.
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                var query = hsg_db.V_RPT_HSG_FRRW.SqlQuery(A, sqlParams.ToArray());
                // When nothing matches, the list is empty and the response is {data: []}.
                List<V_RPT_HSG_FRRW> result = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult BRNRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same filter pattern over V_RPT_HSG_BRDR_NRSRY.
                string A = "SELECT * FROM V_RPT_HSG_BRDR_NRSRY WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                // Skipped when searchDateFrom is null; otherwise bound to the next free
                // placeholder number, which is 0, 1 or 2 depending on the earlier filters.
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                var query = hsg_db.V_RPT_HSG_BRDR_NRSRY.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_BRDR_NRSRY> result = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();
                // Returned under the data key, the same shape as every other *_SELECT action.
                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult NRSRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same filter pattern over V_RPT_HSG_NRSRY; NRSRPT01 builds the file for this view
                // with these same four filters.
                string A = "SELECT * FROM V_RPT_HSG_NRSRY WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                // The parameter array length equals the number of @p names appended, from zero
                // with no filters to four with all of them.
                var query = hsg_db.V_RPT_HSG_NRSRY.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_NRSRY> result = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult PGGRPTDT01_SELECT(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo)
        {
            try
            {
                // Same filter pattern over V_RPT_HSG_PGGRY, the last of the seven views.
                string A = "SELECT * FROM V_RPT_HSG_PGGRY WHERE 1=1";
                List<object> sqlParams = new List<object>();

                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId);
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }
                if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
                {
                    A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateFrom.Value.Date);
                }
                if (!String.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                    sqlParams.Add(searchDateTo.Value.Date);
                }

                var query = hsg_db.V_RPT_HSG_PGGRY.SqlQuery(A, sqlParams.ToArray());
                // The ordering matches PGGRPT01, so the JSON rows and the file list the same rows
                // in the same order when no dates are given.
                List<V_RPT_HSG_PGGRY> result = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                return Json(new { data = result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region GENERATE REPORT
        public ActionResult RPLRPT01(string searchSiteId, string searchHousingId, string id)
        {
            // Builds the replacement report file with the same site and housing filters as
            // RPLRPTDT01_SELECT but no date range, so the file covers every date for the chosen
            // site and housing. The id argument selects the render format.
            string A = "SELECT * FROM V_RPT_HSG_RPLCMT WHERE 1 = 1 ";
            List<object> sqlParams = new List<object>();
            if (!String.IsNullOrEmpty(searchSiteId))
            {
                if (searchSiteId != "ALL")
                {
                    // When present, the site clause is the first one appended, so its value is
                    // bound as p0.
                    A += " AND SITE_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchSiteId.ToString());
                }
            }
            if (!String.IsNullOrEmpty(searchHousingId))
            {
                if (searchHousingId != "ALL")
                {
                    A += " AND HSG_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchHousingId);
                }
            }
           

            var query = hsg_db.V_RPT_HSG_RPLCMT.SqlQuery(A, sqlParams.ToArray());
            // Sorted in memory by TXN_DT, then HSG_ID, like the JSON action.
            List<V_RPT_HSG_RPLCMT> data = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

            // A fresh LocalReport: the report definition is set first, then the data source is
            // added, then the report is rendered.
            LocalReport lr = new LocalReport();
            // MapPath turns the app-relative path into a physical path; Path.Combine with a single
            // argument returns it unchanged.
            string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/RPLRPTDT01.rdlc"));
            // ReportPath is set only when the definition file exists on disk.
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }

            // The name must equal the dataset name defined in RPLRPTDT01.rdlc for the report to
            // bind these rows.
            ReportDataSource rd = new ReportDataSource("HSGReplacement", data);
            lr.DataSources.Add(rd);

            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;
            // The same id is used as the rendering format name and, as text, as the OutputFormat
            // device setting.
            string deviceInfo =
                    "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";
            Warning[] warnings;
            string[] streams;

            byte[] renderedBytes;
            // Render builds the whole file in memory and reports the MIME type, encoding,
            // extension, stream ids and warnings through its out arguments; only the bytes and the
            // MIME type are used below.
            renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

            // The extension reported by the renderer is replaced with a fixed download name ending
            // in .xls, whatever format id selected.
            fileNameExtension = "Housing_Replacement.xls";

            // Sends the bytes as a download with the renderer's MIME type and the fixed name.
            return File(renderedBytes, mimeType, fileNameExtension);
        }

        public ActionResult BRMRPT01(string searchSiteId, string searchHousingId, string id)
        {
            // Exports V_RPT_HSG_BRDR_M through BRMRPTDT01.rdlc. Only site and housing filter the
            // rows, so unlike BRMRPTDT01_SELECT, no date range narrows the file.
            string A = "SELECT * FROM V_RPT_HSG_BRDR_M WHERE 1 = 1 ";
            List<object> sqlParams = new List<object>();
            if (!String.IsNullOrEmpty(searchSiteId))
            {
                if (searchSiteId != "ALL")
                {
                    A += " AND SITE_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchSiteId.ToString());
                }
            }
            if (!String.IsNullOrEmpty(searchHousingId))
            {
                if (searchHousingId != "ALL")
                {
                    A += " AND HSG_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchHousingId);
                }
            }


            var query = hsg_db.V_RPT_HSG_BRDR_M.SqlQuery(A, sqlParams.ToArray());
            List<V_RPT_HSG_BRDR_M> data = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

            LocalReport lr = new LocalReport();
            string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/BRMRPTDT01.rdlc"));
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }

            // HSGBreederMale must match the dataset name inside BRMRPTDT01.rdlc.
            ReportDataSource rd = new ReportDataSource("HSGBreederMale", data);
            lr.DataSources.Add(rd);

            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string deviceInfo =
            "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";

            Warning[] warnings;
            string[] streams;

            byte[] renderedBytes;

            renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

            // Housing_BreederMale.xls becomes the download name in place of the extension returned
            // by Render.
            fileNameExtension = "Housing_BreederMale.xls";

            return File(renderedBytes, mimeType, fileNameExtension);
        }
        public ActionResult MATRPT01(string searchSiteId, string searchHousingId, string id)
        {
            try
            {
                // Exports V_RPT_HSG_MATE through MATRPTDT01.rdlc with site and housing filters
                // only; the steps match RPLRPT01.
                string A = "SELECT * FROM V_RPT_HSG_MATE WHERE 1 = 1 ";
                List<object> sqlParams = new List<object>();
                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId.ToString());
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }

                var query = hsg_db.V_RPT_HSG_MATE.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_MATE> data = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                LocalReport lr = new LocalReport();
                string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/MATRPTDT01.rdlc"));
                if (System.IO.File.Exists(path))
                {
                    lr.ReportPath = path;
                }

                // HSGMate must match the dataset name inside MATRPTDT01.rdlc.
                ReportDataSource rd = new ReportDataSource("HSGMate", data);
                lr.DataSources.Add(rd);

                string reportType = id;
                string mimeType;
                string encoding;
                string fileNameExtension;

                string deviceInfo =
                    "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";

                Warning[] warnings;
                string[] streams;

                byte[] renderedBytes;

                // The format comes from id, which goes both to the renderer and into deviceInfo.
                renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                // Fixed download name; the MIME type still comes from the renderer.
                fileNameExtension = "Housing_Mate.xls";

                return File(renderedBytes, mimeType, fileNameExtension);
            }
            catch (Exception)
            {
                throw;
            }

        }
        public ActionResult FRRRPT01(string searchSiteId, string searchHousingId, string id)
        {
            try
            {
                // Exports V_RPT_HSG_FRRW through FRRRPT01.rdlc's counterpart FRRRPTDT01.rdlc,
                // filtered by site and housing only.
                string A = "SELECT * FROM V_RPT_HSG_FRRW WHERE 1 = 1 ";
                List<object> sqlParams = new List<object>();
                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId.ToString());
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }

                var query = hsg_db.V_RPT_HSG_FRRW.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_FRRW> data = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                LocalReport lr = new LocalReport();
                string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/FRRRPTDT01.rdlc"));
                if (System.IO.File.Exists(path))
                {
                    lr.ReportPath = path;
                }

                // HSGFarrow must match the dataset name inside FRRRPTDT01.rdlc.
                ReportDataSource rd = new ReportDataSource("HSGFarrow", data);
                lr.DataSources.Add(rd);

                string reportType = id;
                string mimeType;
                string encoding;
                string fileNameExtension;

                string deviceInfo =
                    "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";

                Warning[] warnings;
                string[] streams;

                byte[] renderedBytes;

                renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                // Download name Housing_Farrow.xls replaces the renderer's extension.
                fileNameExtension = "Housing_Farrow.xls";

                return File(renderedBytes, mimeType, fileNameExtension);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult BRNRPT01(string searchSiteId, string searchHousingId, string id)
        {
            try
            {
                // Exports V_RPT_HSG_BRDR_NRSRY through BRNRPTDT01.rdlc, filtered by site and
                // housing only.
                string A = "SELECT * FROM V_RPT_HSG_BRDR_NRSRY WHERE 1 = 1 ";
                List<object> sqlParams = new List<object>();
                if (!String.IsNullOrEmpty(searchSiteId))
                {
                    if (searchSiteId != "ALL")
                    {
                        A += " AND SITE_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchSiteId.ToString());
                    }
                }
                if (!String.IsNullOrEmpty(searchHousingId))
                {
                    if (searchHousingId != "ALL")
                    {
                        A += " AND HSG_ID = @p" + sqlParams.Count;
                        sqlParams.Add(searchHousingId);
                    }
                }

                var query = hsg_db.V_RPT_HSG_BRDR_NRSRY.SqlQuery(A, sqlParams.ToArray());
                List<V_RPT_HSG_BRDR_NRSRY> data = query.OrderBy(r => r.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

                LocalReport lr = new LocalReport();
                string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/BRNRPTDT01.rdlc"));
                if (System.IO.File.Exists(path))
                {
                    lr.ReportPath = path;
                }

                // HSGBreederNursery must match the dataset name inside BRNRPTDT01.rdlc.
                ReportDataSource rd = new ReportDataSource("HSGBreederNursery", data);
                lr.DataSources.Add(rd);

                string reportType = id;
                string mimeType;
                string encoding;
                string fileNameExtension;

                string deviceInfo =
                    "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";

                Warning[] warnings;
                string[] streams;

                byte[] renderedBytes;

                renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                // Download name Housing_Breeder_Nursery.xls replaces the renderer's extension.
                fileNameExtension = "Housing_Breeder_Nursery.xls";

                return File(renderedBytes, mimeType, fileNameExtension);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult NRSRPT01(string searchSiteId, string searchHousingId, DateTime? searchDateFrom, DateTime? searchDateTo, string id)
        {
            // The only file action with a date range. It applies all four filters as
            // NRSRPTDT01_SELECT does, and also passes the range and the site name to the report
            // through a second data source.
            string A = "SELECT * FROM V_RPT_HSG_NRSRY WHERE 1 = 1 ";
            List<object> sqlParams = new List<object>();
            if (!String.IsNullOrEmpty(searchSiteId))
            {
                if (searchSiteId != "ALL")
                {
                    A += " AND SITE_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchSiteId.ToString());
                }
            }
            if (!String.IsNullOrEmpty(searchHousingId))
            {
                if (searchHousingId != "ALL")
                {
                    A += " AND HSG_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchHousingId);
                }
            }
            // As in the JSON actions, a given from-date is cut to midnight and compared
            // inclusively.
            if (!String.IsNullOrEmpty(searchDateFrom.ToString()))
            {
                A += " AND TXN_DT >= @p" + sqlParams.Count + " ";
                sqlParams.Add(searchDateFrom.Value.Date);
            }
            if (!String.IsNullOrEmpty(searchDateTo.ToString()))
            {
                A += " AND TXN_DT <= @p" + sqlParams.Count + " ";
                sqlParams.Add(searchDateTo.Value.Date);
            }

            var query = hsg_db.V_RPT_HSG_NRSRY.SqlQuery(A, sqlParams.ToArray());
            List<V_RPT_HSG_NRSRY> data = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

            // Looks up the site by the raw searchSiteId; when no site row has that id, the list is
            // empty.
            var query_param = mas_db.MAS_SITE.Where(s => s.SITE_ID == searchSiteId);
            List<MAS_SITE> param = query_param.ToList();

            // The Parameter dataset receives all three rows. The next lines overwrite every
            // property of the first row, while the second and third rows keep the values set here.
            List<Parameter> newParam = new List<Parameter>
            {
                new Parameter{DATE_FROM= System.DateTime.Now},
                new Parameter{DATE_TO= System.DateTime.Now},
                new Parameter{SITE_NM = null}
            };
            // A date that is not supplied stays null, as its filter is skipped above.
            newParam[0].DATE_FROM = searchDateFrom;
            newParam[0].DATE_TO = searchDateTo;
            // The first matching site's SITE_NM_TH becomes the site name; with no match the name
            // is null.
            newParam[0].SITE_NM = param.Count > 0 ? param[0].SITE_NM_TH : null;

            LocalReport lr = new LocalReport();
            string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/NRSRPTDT01.rdlc"));
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }

            ReportDataSource rd = new ReportDataSource("HSGNursery", data);
            // Second data source; its name must match a dataset named Parameter in
            // NRSRPTDT01.rdlc, next to HSGNursery for the rows.
            ReportDataSource rd_param = new ReportDataSource("Parameter", newParam);
            lr.DataSources.Add(rd);
            lr.DataSources.Add(rd_param);

            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string deviceInfo =
                    "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";

            Warning[] warnings;
            string[] streams;

            byte[] renderedBytes;

            renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

            // Download name Housing_Nursery.xls replaces the renderer's extension.
            fileNameExtension = "Housing_Nursery.xls";

            return File(renderedBytes, mimeType, fileNameExtension);
        }
        public ActionResult PGGRPT01(string searchSiteId, string searchHousingId, string id)
        {
            // Exports V_RPT_HSG_PGGRY through PGGRPTDT01.rdlc, filtered by site and housing only.
            string A = "SELECT * FROM V_RPT_HSG_PGGRY WHERE 1 = 1 ";
            List<object> sqlParams = new List<object>();
            if (!String.IsNullOrEmpty(searchSiteId))
            {
                if (searchSiteId != "ALL")
                {
                    A += " AND SITE_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchSiteId.ToString());
                }
            }
            if (!String.IsNullOrEmpty(searchHousingId))
            {
                if (searchHousingId != "ALL")
                {
                    A += " AND HSG_ID = @p" + sqlParams.Count;
                    sqlParams.Add(searchHousingId);
                }
            }

            var query = hsg_db.V_RPT_HSG_PGGRY.SqlQuery(A, sqlParams.ToArray());
            List<V_RPT_HSG_PGGRY> data = query.OrderBy(n => n.TXN_DT).ThenBy(h => h.HSG_ID).ToList();

            LocalReport lr = new LocalReport();
            string path = Path.Combine(HostingEnvironment.MapPath(@"~/Areas/Housing/Reports/PGGRPTDT01.rdlc"));
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }

            // HSGPiggery must match the dataset name inside PGGRPTDT01.rdlc.
            ReportDataSource rd = new ReportDataSource("HSGPiggery", data);
            lr.DataSources.Add(rd);

            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string deviceInfo =
            "<DeviceInfo> <OutputFormat>" + id + "</OutputFormat></DeviceInfo>";


            Warning[] warnings;
            string[] streams;

            byte[] renderedBytes;

            renderedBytes = lr.Render(reportType, deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

            // Download name Housing_Piggery.xls replaces the renderer's extension.
            fileNameExtension = "Housing_Piggery.xls";

            return File(renderedBytes, mimeType, fileNameExtension);
        }
        #endregion
       
        /// <summary>
        /// Row type for the Parameter data source in NRSRPT01; its public properties are the fields
        /// that report can read.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Null when NRSRPT01 received no from-date; otherwise the value as passed in, time of
            /// day included.
            /// </summary>
            public DateTime? DATE_FROM { get; set; }

            public DateTime? DATE_TO { get; set; }

            /// <summary>
            /// Site name for the report; null when the site lookup found no row.
            /// </summary>
            public string SITE_NM { get; set; }
        }


    }
}
