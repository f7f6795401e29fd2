/*
 * Serves the transfer-module pages and report downloads. List pages fill ViewBag with master
 * lookups from mas_db, and their *_SELECT actions return JSON rows from tfr_db views. The report
 * actions render an RDLC file into a download. Every query action builds a WHERE clause by
 * appending "AND" filters to "WHERE 1=1" and adds one value to a parameter list per filter. The
 * three report actions build one filter string and reuse it, with the same parameter values,
 * against several views. This keeps the header, detail and footer datasets of a report cut to the
 * same site, document and date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Areas.Transfer.Models;
using System.Data;
using Microsoft.Reporting.WebForms;
using System.IO;
using WelnoMex_Web.Controllers;
using WelnoMex.Areas.Master.Models;
using System.Data.OleDb;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.Entity.Validation;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects.DataClasses;

namespace WelnoMex.Areas.Transfer.Controllers
{
    public class RPTController : Controller
    {
        /// <summary>
        /// Master-data and transfer contexts are created with the controller, so each request that
        /// builds a controller gets its own pair of contexts for all of its queries.
        /// </summary>
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();



        /// <summary>
        /// Only prepares the search page: it echoes the filters back through ViewBag and loads
        /// every site and the housing rows whose type code is "R" for the dropdowns; rows are
        /// fetched later by TFRRPTDT01_SELECT.
        /// </summary>
        public ActionResult TFRRPTDT01(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo)
        {
            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchMVtno = searchMVtno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "R").ToList();

            return View();
        }

        [HttpPost]
        public ActionResult TFRRPTDT01_SELECT(string searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo)
        {
            try
            {
                var sqlstr = "SELECT * FROM V_TFRMVTDT01 WHERE 1=1";
                var sqlparams = new List<object>();
                if (!string.IsNullOrEmpty(searchSiteid) && searchSiteid != "ALL")
                {
                    var siteidparams = new List<string>();
                    // Each placeholder is named from the list count before its value is added, so
                    // the name matches the value's position, and SqlQuery binds positional values
                    // as @p0, @p1 and so on. For example, "A,B" with searchMVtno "X" gives
                    // "SITE_ID IN(@p0,@p1) AND DOC_CODE like @p2" with values A, B, %X%.
                    foreach (var siteid in searchSiteid.Split(','))
                    {
                        siteidparams.Add("@p" + sqlparams.Count);
                        sqlparams.Add(siteid);
                    }
                    sqlstr += " AND SITE_ID IN(" + string.Join(",", siteidparams) + ")";
                }

                if (!string.IsNullOrEmpty(searchMVtno))
                {
                    sqlstr += " AND DOC_CODE like @p" + sqlparams.Count;
                    // The value is wrapped in % so DOC_CODE matches when it contains the text
                    // anywhere, not only at the start.
                    sqlparams.Add("%" + searchMVtno + "%");
                }
                // An empty Nullable<DateTime> turns into an empty string, so this test is a
                // HasValue check. Both bounds are cut to midnight of their date and are inclusive.
                if (!string.IsNullOrEmpty(searchDateForm.ToString()))
                {
                    sqlstr += " And MVMT_DT >= @p" + sqlparams.Count + " ";
                    sqlparams.Add(searchDateForm.Value.Date);
                }
                if (!string.IsNullOrEmpty(searchDateTo.ToString()))
                {
                    sqlstr += " And MVMT_DT <= @p" + sqlparams.Count + " ";
                    sqlparams.Add(searchDateTo.Value.Date);
                }

                // The query is not materialised here; it runs when the JSON result enumerates it
                // during serialisation.
                var model = tfr_db.V_TFRMVTDT01.SqlQuery(sqlstr, sqlparams.ToArray());

                return Json(new
                {
                    data = model
                });

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads one document by DOC_CODE for the detail view and works out the housing types on
        /// either side of the movement. Both site lists are filtered to the same searchSiteid.
        /// </summary>
        public ActionResult TFRRPTDT02(string searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo,string DOC_CODE)
        {

            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchMVtno = searchMVtno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;
            ViewBag.MAS_SITE_FROM = mas_db.MAS_SITE.Where(s => s.SITE_ID == searchSiteid).ToList();
            ViewBag.MAS_SITE_TO = mas_db.MAS_SITE.Where(s => s.SITE_ID == searchSiteid).ToList();
            ViewBag.MAS_HSG_FROM = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_HSG_TO = mas_db.MAS_HSG.ToList();

            // The view model is the first row of the same view the list search uses; with no match
            // it is null.
            var list_master = tfr_db.V_TFRMVTDT01.Where(x => x.DOC_CODE == DOC_CODE).FirstOrDefault();

            var tfrmvt = tfr_db.BRDR_MVMT.Where(s => s.DOC_CODE == DOC_CODE).FirstOrDefault() ?? new BRDR_MVMT();
            // When no BRDR_MVMT row has this DOC_CODE, an empty row stands in: the lookups below then
            // find nothing, and the page says there is no such document.
            var FROM_HSG_ID = tfr_db.BRDR_MVMT.Where(s => s.DEST_HSG_ID == tfrmvt.HSG_ID && s.DEST_HSG_DT == tfrmvt.MVMT_DT && s.ACTV_ST == 2).Select(x => x.HSG_ID).FirstOrDefault();
            ViewBag.FROM_HSG_TP = mas_db.MAS_HSG.Where(s => s.HSG_ID == FROM_HSG_ID).Select(x => x.HSG_TP_CODE).FirstOrDefault();
            // Matches on this document's own HSG_ID and date, so whenever a row is found the id is
            // the document's own housing.
            var TO_HSG_ID = tfr_db.BRDR_MVMT.Where(s => s.HSG_ID == tfrmvt.HSG_ID && s.MVMT_DT == tfrmvt.MVMT_DT).Select(x => x.HSG_ID).FirstOrDefault();
            ViewBag.TO_HSG_TP = mas_db.MAS_HSG.Where(s => s.HSG_ID == TO_HSG_ID).Select(x => x.HSG_TP_CODE).FirstOrDefault();
            // Distinct runs on code/name pairs, so a type code listed with two different names
            // shows twice in the dropdown.
            ViewBag.HSG_TP_CODE = new SelectList(mas_db.MAS_HSG.Select(x => new { HSG_TP_CODE = x.HSG_TP_CODE, HSG_TP_NM = x.HSG_TP_NM }).Distinct().ToList(), "HSG_TP_CODE", "HSG_TP_NM");
            return View(list_master);
        }

        [HttpPost]
        public ActionResult TFRRPTDT02_SELECT(string searchSiteid, string searchMVtno, DateTime? searchMVMTDT)
        {
            try
            {
                var sqlstr = "SELECT * FROM V_TFRRPTDT01 WHERE 1=1";
                var sqlparams = new List<object>();
                if (searchSiteid != null && searchSiteid != "ALL")
                {
                    sqlstr += " AND SITE_ID = @p" + sqlparams.Count;
                    sqlparams.Add(searchSiteid);
                }

                if (!string.IsNullOrEmpty(searchMVtno))
                {
                    sqlstr += " AND DOC_CODE like @p" + sqlparams.Count;
                    sqlparams.Add("%" + searchMVtno + "%");
                }
                if (!string.IsNullOrEmpty(searchMVMTDT.ToString()))
                {
                    sqlstr += " And MVMT_DT = @p" + sqlparams.Count + " ";
                    sqlparams.Add(searchMVMTDT.Value.Date);
                }

                var model = tfr_db.V_TFRRPTDT01.SqlQuery(sqlstr, sqlparams.ToArray());

                return Json(new
                {
                    data = model
                }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Streams the movement cost report, rendered in the format named by id.
        /// </summary>
        public ActionResult MVTCOSRPT01(string searchSiteid, string searchDocCode, DateTime? searchMvmtDate, string id)
        {
            var sqlstr = "SELECT * FROM V_RPT_MVMT_COST_HDR WHERE 1 = 1 ";
            var sqlstr_dtl = "SELECT * FROM V_RPT_MVMT_COST_DTL WHERE 1 = 1 ";
            var sqlstr_adr = "SELECT * FROM V_RPT_COM_ADR WHERE 1 = 1";
            var sqlstrcomm = "SELECT * FROM V_TFRRPTDT01 WHERE 1 = 1 ";


            // The filter text is built once and appended to three of the four queries; the
            // parameter list is copied with ToArray for each call so every query gets the same
            // values in the same order.
            string strqry = "";
            var sqlparams = new List<object>();
            if (searchSiteid != null && searchSiteid != "ALL")
            {
                strqry += " AND SITE_ID = @p" + sqlparams.Count;
                sqlparams.Add(searchSiteid);
            }
            if (!string.IsNullOrEmpty(searchDocCode))
            {
                strqry += " AND DOC_CODE like @p" + sqlparams.Count;
                sqlparams.Add("%" + searchDocCode + "%");
            }
            if (!string.IsNullOrEmpty(searchMvmtDate.ToString()))
            {
                strqry += " And MVMT_DT = @p" + sqlparams.Count + " ";
                sqlparams.Add(searchMvmtDate.Value.Date);
            }
            sqlstr += strqry;
            var ReportDataHDR = tfr_db.V_RPT_MVMT_COST_HDR.SqlQuery(sqlstr, sqlparams.ToArray()).ToList();
            sqlstr_dtl += strqry;
            var ReportDataDTL = tfr_db.V_RPT_MVMT_COST_DTL.SqlQuery(sqlstr_dtl, sqlparams.ToArray()).ToList();
            // The company address query takes no filters, so every address row reaches the report.
            var ReportDataADR = tfr_db.V_RPT_COM_ADR.SqlQuery(sqlstr_adr).ToList();
            sqlstrcomm += strqry;
            // Rows are sorted in memory by document code, then date, before binding.
            var ReportCommentMVT = tfr_db.V_TFRRPTDT01.SqlQuery(sqlstrcomm, sqlparams.ToArray()).OrderBy(r => r.DOC_CODE).ThenBy(h => h.MVMT_DT).ToList();

            LocalReport lr = new LocalReport();
            string path = Path.Combine(Server.MapPath("~/Areas/Transfer/Reports"), "MVTCOSRPT01.rdlc");
            // The report path is set only when the .rdlc file exists on disk.
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }

            // Data source names must equal the dataset names declared inside the .rdlc file for
            // the report to bind them.
            ReportDataSource rd = new ReportDataSource("COST_HDR", ReportDataHDR);
            lr.DataSources.Add(rd);
            ReportDataSource rd2 = new ReportDataSource("COST_DTL", ReportDataDTL);
            lr.DataSources.Add(rd2);
            ReportDataSource rd3 = new ReportDataSource("COM_ADR", ReportDataADR);
            lr.DataSources.Add(rd3);
            ReportDataSource CommentMVT = new ReportDataSource("TFRRMovment", ReportCommentMVT);
            lr.DataSources.Add(CommentMVT);
            // The same comment rows are bound a second time under another dataset name, so both
            // names the report uses resolve to one list.
            ReportDataSource rd4 = new ReportDataSource("DataSet1", ReportCommentMVT);
            lr.DataSources.Add(rd4);

            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;
            // id is passed both as the render format and as the device OutputFormat.
            string deviceInfo =
            "<DeviceInfo>" +
            " <OutputFormat>" + id + "</OutputFormat>" +
            "</DeviceInfo>";

            Warning[] warnings;
            string[] streams;
            byte[] renderedBytes;

            // Render produces the whole file in memory and reports its MIME type through mimeType;
            // encoding, extension, streams and warnings are discarded.
            renderedBytes = lr.Render(
                reportType,
                deviceInfo,
                out mimeType,
                out encoding,
                out fileNameExtension,
                out streams,
                out warnings);

            // The download name stays "CostMovment.xls" whatever format id asks for; only the MIME
            // type follows the renderer.
            string filename = "CostMovment.xls";

            return File(renderedBytes, mimeType, filename);


        }

        /// <summary>
        /// Streams the nursery delivery sales report: address, header, detail and footer datasets,
        /// plus a one-off Parameter dataset holding the footer total as text.
        /// </summary>
        public ActionResult SALNRSRPT01(string searchSiteid, string searchDocCode, DateTime? searchMvmtDate, string id)
        {
            var sqlstrAddr = "SELECT * FROM V_RPT_COM_ADR WHERE 1 = 1 ";
            var sqlstrHdr = "SELECT * FROM V_RPT_SAL_HDR WHERE 1 = 1 ";
            var sqlstrDtl = "SELECT * FROM V_RPT_SAL_DTL WHERE 1 = 1 ";
            var sqlstrFr = "SELECT * FROM V_RPT_SAL_NRSRY_FOTR WHERE 1 = 1 ";


            string strqry = "";
            var sqlparams = new List<object>();
            if (searchSiteid != null && searchSiteid != "ALL")
            {
                strqry += " AND SITE_ID = @p" + sqlparams.Count;
                sqlparams.Add(searchSiteid);
            }
            if (!string.IsNullOrEmpty(searchDocCode))
            {
                strqry += " AND DOC_CODE like @p" + sqlparams.Count;
                sqlparams.Add("%" + searchDocCode + "%");
            }
            if (!string.IsNullOrEmpty(searchMvmtDate.ToString()))
            {
                strqry += " And MVMT_DT = @p" + sqlparams.Count + " ";
                sqlparams.Add(searchMvmtDate.Value.Date);
            }

            // Unfiltered, like the address query in the cost report.
            var ReportadrData = tfr_db.V_RPT_COM_ADR.SqlQuery(sqlstrAddr).ToList();

            sqlstrHdr += strqry;
            var ReportHdr = tfr_db.V_RPT_SAL_HDR.SqlQuery(sqlstrHdr, sqlparams.ToArray()).ToList();
            sqlstrDtl += strqry;
            var ReportDtl = tfr_db.V_RPT_SAL_DTL.SqlQuery(sqlstrDtl, sqlparams.ToArray()).ToList();
            sqlstrFr += strqry;
            var ReportFr = tfr_db.V_RPT_SAL_NRSRY_FOTR.SqlQuery(sqlstrFr, sqlparams.ToArray()).ToList();
            // Adds NET_AMT over the filtered footer rows; with no rows the total is 0.
            var sums = ReportFr.Select(sf => sf.NET_AMT).Sum();
            // The list has two elements: the first carries TEXTBATH, the second carries DOLLAR as
            // "0". The report reads them as the Parameter dataset.
            List<Parameter> ReportPar = new List<Parameter>() { new Parameter() { TEXTBATH = "0" }, new Parameter() { DOLLAR = "0" }, };
            // The total's ToString() is handed to midController.ThaiBahtText, and its result
            // replaces the "0" in the first element.
            ReportPar[0].TEXTBATH = new WelnoMex_Web.Controllers.midController().ThaiBahtText(sums.ToString(), false);
            LocalReport lr = new LocalReport();
            string path = Path.Combine(Server.MapPath("~/Areas/Transfer/Reports"), "SALNRSRPT01.rdlc");
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }
            ReportDataSource rdADR = new ReportDataSource("COM_ADR", ReportadrData);
            lr.DataSources.Add(rdADR);
            ReportDataSource rdHdr = new ReportDataSource("SAL_HDR", ReportHdr);
            lr.DataSources.Add(rdHdr);
            ReportDataSource rdDtl = new ReportDataSource("SAL_DTL", ReportDtl);
            lr.DataSources.Add(rdDtl);
            ReportDataSource rdFoot = new ReportDataSource("SAL_NRSRY_FOTR", ReportFr);
            ReportDataSource PARdata = new ReportDataSource("Parameter", ReportPar);
            lr.DataSources.Add(rdFoot);
            lr.DataSources.Add(PARdata);
            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;
            string deviceInfo =
            "<DeviceInfo>" +
            " <OutputFormat>" + id + "</OutputFormat>" +
            "</DeviceInfo>";

            Warning[] warnings;
            string[] streams;
            byte[] renderedBytes;

            renderedBytes = lr.Render(
                reportType,
                deviceInfo,
                out mimeType,
                out encoding,
                out fileNameExtension,
                out streams,
                out warnings);


            string filename = "SaleNureseryDelevery.xls";

            return File(renderedBytes, mimeType, filename);


        }

        /// <summary>
        /// Same flow as SALNRSRPT01 except for the footer view and its dataset name, SAL_WNNG_FOTR,
        /// the .rdlc file and the download name.
        /// </summary>
        public ActionResult SALWNGRPT01(string searchSiteid, string searchDocCode, DateTime? searchMvmtDate, string id)
        {
            var sqlstrAddr = "SELECT * FROM V_RPT_COM_ADR WHERE 1 = 1 ";
            var sqlstrHdr = "SELECT * FROM V_RPT_SAL_HDR WHERE 1 = 1 ";
            var sqlstrDtl = "SELECT * FROM V_RPT_SAL_DTL WHERE 1 = 1 ";
            var sqlstrFr = "SELECT * FROM V_RPT_SAL_WNNG_FOTR WHERE 1 = 1 ";


            string strqry = "";
            var sqlparams = new List<object>();
            if (searchSiteid != null && searchSiteid != "ALL")
            {
                strqry += " AND SITE_ID = @p" + sqlparams.Count;
                sqlparams.Add(searchSiteid);
            }
            if (!string.IsNullOrEmpty(searchDocCode))
            {
                strqry += " AND DOC_CODE like @p" + sqlparams.Count;
                sqlparams.Add("%" + searchDocCode + "%");
            }
            if (!string.IsNullOrEmpty(searchMvmtDate.ToString()))
            {
                strqry += " And MVMT_DT = @p" + sqlparams.Count + " ";
                sqlparams.Add(searchMvmtDate.Value.Date);
            }

            var ReportadrData = tfr_db.V_RPT_COM_ADR.SqlQuery(sqlstrAddr).ToList();

            sqlstrHdr += strqry;
            var ReportHdr = tfr_db.V_RPT_SAL_HDR.SqlQuery(sqlstrHdr, sqlparams.ToArray()).ToList();
            sqlstrDtl += strqry;
            var ReportDtl = tfr_db.V_RPT_SAL_DTL.SqlQuery(sqlstrDtl, sqlparams.ToArray()).ToList();
            sqlstrFr += strqry;
            var ReportFr = tfr_db.V_RPT_SAL_WNNG_FOTR.SqlQuery(sqlstrFr, sqlparams.ToArray()).ToList();
            // Footer total from the weaning footer view; 0 when the filters match no rows.
            var sums = ReportFr.Select(sf => sf.NET_AMT).Sum();
            List<Parameter> ReportPar = new List<Parameter>() { new Parameter() { TEXTBATH = "0" }, new Parameter() { DOLLAR = "0" }, };
            ReportPar[0].TEXTBATH = new WelnoMex_Web.Controllers.midController().ThaiBahtText(sums.ToString(), false);
            LocalReport lr = new LocalReport();
            string path = Path.Combine(Server.MapPath("~/Areas/Transfer/Reports"), "SALWNGRPT01.rdlc");
            if (System.IO.File.Exists(path))
            {
                lr.ReportPath = path;
            }
            ReportDataSource rdADR = new ReportDataSource("COM_ADR", ReportadrData);
            lr.DataSources.Add(rdADR);
            ReportDataSource rdHdr = new ReportDataSource("SAL_HDR", ReportHdr);
            lr.DataSources.Add(rdHdr);
            ReportDataSource rdDtl = new ReportDataSource("SAL_DTL", ReportDtl);
            lr.DataSources.Add(rdDtl);
            ReportDataSource rdFoot = new ReportDataSource("SAL_WNNG_FOTR", ReportFr);
            ReportDataSource PARdata = new ReportDataSource("Parameter", ReportPar);
            lr.DataSources.Add(rdFoot);
            lr.DataSources.Add(PARdata);
            string reportType = id;
            string mimeType;
            string encoding;
            string fileNameExtension;
            string deviceInfo =
            "<DeviceInfo>" +
            " <OutputFormat>" + id + "</OutputFormat>" +
            "</DeviceInfo>";

            Warning[] warnings;
            string[] streams;
            byte[] renderedBytes;

            renderedBytes = lr.Render(
                reportType,
                deviceInfo,
                out mimeType,
                out encoding,
                out fileNameExtension,
                out streams,
                out warnings);


            string filename = "SaleWeaningDelevery.xls";

            return File(renderedBytes, mimeType, filename);


        }

        /// <summary>
        /// Row type for the report's Parameter dataset; each instance becomes one row, and unset
        /// properties stay null.
        /// </summary>
        public class Parameter
        {
            public string TEXTBATH { get; set; }
            public string DOLLAR { get; set; }
        }

    }
}
