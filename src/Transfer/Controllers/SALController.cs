/*
 * Serves the list, create and edit pages for sale documents. Each document is a header row in
 * AVY_SALES_HDR plus detail rows, one footer row of one of two kinds, and discount rows, all tied
 * together by SALE_DOC_ID. Listing runs a parameterized raw SQL query against the V_TFRSALDT01
 * view. The create page proposes the next document id from the latest header with the same prefix,
 * and small GET lookups feed prices and dropdown data from the master database. Inserts save the
 * header first and then add only children whose keys are not stored yet; updates first delete
 * children missing from the post, then rewrite the header and upsert the rest. Every row is
 * written by its own SaveChanges call, so a failure partway leaves the earlier rows stored.
 */
using WelnoMex.App_Start;
using WelnoMex.Areas.Housing.Models;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Transfer.Models;
using WelnoMex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
namespace WelnoMex.Areas.Transfer.Controllers
{
    /// <summary>
    /// The attribute covers every action here. The actions also read
    /// SessionTimeoutAttribute.SITE_ID_ACCESS, a static member of that class, to limit which sites
    /// are listed, searched and used for new document ids.
    /// </summary>
    [WelnoMex.App_Start.SessionTimeout]
    public class SALController : Controller
    {
        /// <summary>
        /// Four Entity Framework contexts, one per database, live as long as this controller
        /// instance and are released together in Dispose at the end. norrera_db serves only the
        /// MAS_USR lists, and all sale rows go through tfr_db.
        /// </summary>
        WELNOMEX_DBEntities norrera_db = new WELNOMEX_DBEntities();
        FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        FIS_HSG_DBEntities hsg_db = new FIS_HSG_DBEntities();
        FIS_TFR_DBEntities tfr_db = new FIS_TFR_DBEntities();
        #region TFRSALDT01 ---> OK
        /// <summary>
        /// Echoes the search filters into ViewBag unchanged and adds the site and housing lists. No
        /// sale rows are read here; those come from TFRSALDT01_SELECT.
        /// </summary>
        public ActionResult TFRSALDT01(string[] searchSiteid, string searchSALno, DateTime? searchDateForm, DateTime? searchDateTo, string[] searchProductType)
        {

            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchSALno = searchSALno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;
            ViewBag.searchProductType = searchProductType;
            // Only sites whose SITE_ID appears in SITE_ID_ACCESS are offered, the same rule
            // TFRSALDT01_SELECT applies to posted site filters.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            // The housing list here is limited to HSG_TP_CODE "R", while the create and edit paths
            // choose other codes by product type.
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == "R").ToList();
            return View();
        }

        [HttpPost]
        public ActionResult TFRSALDT01_SELECT(string[] searchSiteid, string searchSALno, DateTime? searchDateForm, DateTime? searchDateTo, string[] searchProductType)
        {
            try
            {
                // WHERE 1=1 lets every later filter begin with AND, whether or not an earlier one
                // was added.
                string query = "SELECT * FROM V_TFRSALDT01 WHERE 1=1";
                var parameters = new List<object>();
                // A missing site filter falls back to the whole SITE_ID_ACCESS list, and any
                // posted id outside that list is dropped. For example, posting ["A","Z"] with
                // access ["A","B"] keeps only ["A"]. ToArray never yields null, so the site clause
                // below is added on every call, and a fully dropped filter reaches
                // AddSqlParameters as an empty array.
                searchSiteid = (searchSiteid ?? SessionTimeoutAttribute.SITE_ID_ACCESS).Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s)).ToArray();
                if (searchSiteid != null)
                {
                    // For two sites this appends SITE_ID IN(@p0,@p1) and pushes both ids onto
                    // parameters, so the next placeholder is @p2.
                    query = query + " AND SITE_ID IN(" + AddSqlParameters(searchSiteid, parameters) + ")";
                }
                if (!string.IsNullOrEmpty(searchSALno))
                {
                    // The number is matched anywhere inside SALE_DOC_ID because the wildcards are
                    // concatenated in SQL around the parameter. A % or _ typed by the user still
                    // acts as a LIKE pattern character. With two sites already added, this
                    // placeholder is @p2.
                    query = query + " AND SALE_DOC_ID like '%' + @p" + parameters.Count + " + '%'";
                    parameters.Add(searchSALno);
                }
                // ToString on an empty DateTime? returns an empty string, so this test is true
                // only when a start date was posted.
                if (!string.IsNullOrEmpty((searchDateForm).ToString()))
                {
                    query = query + " AND SALE_DT >= @p" + parameters.Count + " ";
                    // The date is sent as a yyyy-MM-dd string, so any time of day in the posted
                    // value is dropped before the comparison.
                    parameters.Add(string.Format("{0:yyyy-MM-dd}", searchDateForm));
                }
                if (!string.IsNullOrEmpty((searchDateTo).ToString()))
                {
                    // The upper bound uses <= with the same yyyy-MM-dd string form as the lower
                    // bound. Either bound can be given alone.
                    query = query + " AND SALE_DT <= @p" + parameters.Count + " ";
                    parameters.Add(string.Format("{0:yyyy-MM-dd}", searchDateTo));
                }
                // The clause is skipped for null, an empty array or a single empty entry, because
                // only those join to "". Two empty entries join to "," and still add the clause.
                // Example: ["1","3"] with three parameters already present appends PD_TP
                // IN(@p3,@p4).
                if (searchProductType != null && string.Join(",", searchProductType).Replace(",", "','") != "")
                {
                    query = query + " AND PD_TP IN(" + AddSqlParameters(searchProductType, parameters) + ")";
                }
                // SqlQuery binds the object array positionally as @p0, @p1 and so on. That is why
                // each placeholder number above is taken from parameters.Count just before the
                // value is added.
                var Data = tfr_db.V_TFRSALDT01.SqlQuery(query, parameters.ToArray()).ToList();

                // No JsonRequestBehavior.AllowGet is passed, and MVC returns such a JSON result
                // only to non-GET requests, which matches the HttpPost attribute.
                return Json(new { data = Data });
            }
            catch (Exception)
            {
                // throw; rethrows the same exception with its original stack trace, so the failure
                // reaches the caller as it was raised.
                throw;
            }

        }

        private static string AddSqlParameters(string[] values, List<object> parameters)
        {
            var names = new List<string>();
            // DefaultIfEmpty turns an empty array into a single empty-string value. This keeps at
            // least one placeholder inside IN(...) so the SQL stays well formed.
            foreach (var value in values.DefaultIfEmpty(""))
            {
                names.Add("@p" + parameters.Count);
                // A null element is stored as an empty string rather than as null.
                parameters.Add(value ?? "");
            }
            return string.Join(",", names);
        }
        #endregion

        #region TFRSALDT02
        /// <summary>
        /// Prepares the create page: it echoes the filters, fills ViewBag with every lookup list
        /// the form uses and proposes the next SALE_DOC_ID. Nothing is written or reserved here.
        /// The id the client later posts to an insert action is the one that gets stored.
        /// </summary>
        public ActionResult TFRSALDT02(string[] searchSiteid, string searchSALno, DateTime? searchDateForm, DateTime? searchDateTo, string[] searchProductType)
        {

            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchSALno = searchSALno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;
            ViewBag.searchProductType = searchProductType;
            //Dropdown
            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            // Sites follow the same SITE_ID_ACCESS rule as the search page. Every other lookup
            // list is loaded in full, with users from norrera_db and the rest from mas_db.
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();
            ViewBag.MAS_CST_ADR = mas_db.MAS_CST_ADR.ToList();
            ViewBag.MAS_USR = norrera_db.MAS_USR.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.ToList();
            ViewBag.MAS_DCN_CUST = mas_db.MAS_DCN_CUST.ToList();
            //End

            //For Get New Id Generate
            string SALE_DOC_ID = "";
            // The prefix is DO, then the first entry of SITE_ID_ACCESS, then the two-digit current
            // year. An empty access list makes the [0] index throw.
            string prefix = "DO" + SessionTimeoutAttribute.SITE_ID_ACCESS[0].ToString() + DateTime.Now.ToString("yy");
            // The last document is the one with the highest AVY_SALE_HDR_SK among accessible sites
            // whose id starts with the prefix. It is not necessarily the one with the largest
            // running number.
            var lastdoc = tfr_db.AVY_SALES_HDR.Where(data => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(data.SITE_ID) && data.SALE_DOC_ID.StartsWith(prefix)).OrderByDescending(s => s.AVY_SALE_HDR_SK).FirstOrDefault();
            if (lastdoc != null)
            {
                
                // The site row supplies SITE_ID_DIGITS, the length of the site part of the id,
                // which fixes where the running number sits. If no site row matches, _site is null
                // and the next line throws.
                var _site = mas_db.MAS_SITE.Where(s => s.SITE_ID == lastdoc.SITE_ID).FirstOrDefault();
                // Worked example with SITE_ID_DIGITS 2 and last id DO12yy-0007, where yy are the
                // year digits. Characters 0 to 5 are DO12yy and index 6 is the hyphen, so
                // Substring(7, 4) reads 0007 and getno becomes 8.
                int getno = Convert.ToInt32(lastdoc.SALE_DOC_ID.Substring(Convert.ToInt32(5 + _site.SITE_ID_DIGITS), 4)) + 1;
                // The first 4 + SITE_ID_DIGITS characters are reused and the number is padded to
                // four digits, giving DO12yy-0008 for the example above. D4 only pads and never
                // cuts, so 10000 prints as five digits.
                SALE_DOC_ID = lastdoc.SALE_DOC_ID.Substring(0, Convert.ToInt32(4 + _site.SITE_ID_DIGITS)) + "-" + getno.ToString("D4");
            }
            else
            {
                // With no earlier document for the prefix, the sequence starts at 0001, for
                // example DO12yy-0001.
                int getno = 1;
                SALE_DOC_ID = "DO" + SessionTimeoutAttribute.SITE_ID_ACCESS[0].ToString() + DateTime.Now.ToString("yy") + "-" + getno.ToString("D4");
            }
            // The proposed id reaches the view only through ViewBag.SALE_DOC_ID; the view model
            // stays null.
            ViewBag.SALE_DOC_ID = SALE_DOC_ID;
            //End
            return View();
        }

        /// <summary>
        /// Returns the first STD_SALE_PRICE row whose PG_TP_ID equals selectID, or JSON null when
        /// none matches. AllowGet is needed for MVC to answer a GET with JSON.
        /// </summary>
        [HttpGet]
        public JsonResult Get_SalePrice(int selectID)
        {
            var Data = mas_db.STD_SALE_PRICE.Where(s => s.PG_TP_ID == selectID).FirstOrDefault();
            return Json(Data, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Lists every address row for the customer account number selectID. An unknown number
        /// yields an empty JSON array.
        /// </summary>
        [HttpGet]
        public JsonResult Get_Address(string selectID)
        {
            List<MAS_CST_ADR> Data = mas_db.MAS_CST_ADR.Where(s => s.CS_AC_NBR == selectID).ToList();
            return Json(Data, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Maps the product type id to a housing type code: 2 gives B, 3 gives C, and any other id
        /// leaves the code as the empty string, which the query then filters on. TFRSALDT03 uses F
        /// instead for such ids.
        /// </summary>
        [HttpGet]
        public JsonResult Get_Housing(int selectID)
        {
            string HSG_TP_CODE = "";
            if (selectID == 2)
            {
                HSG_TP_CODE = "B";
            }
            else if (selectID == 3)
            {
                HSG_TP_CODE = "C";
            }

            List<MAS_HSG> Data = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == HSG_TP_CODE).ToList();
            return Json(Data, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Looks up one MAS_BRDR_ALL row by BRDR_ID and returns JSON null when no row matches.
        /// </summary>
        [HttpGet]
        public JsonResult SELECT_BRDR(string selectID)
        {
            var Data = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_ID == (selectID)).FirstOrDefault();
            return Json(Data, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Looks up one customer discount row by DCN_CUST_ID and returns JSON null when none is
        /// stored.
        /// </summary>
        [HttpGet]
        public JsonResult SELECT_DISCOUNT(int selectID)
        {
            var Data = mas_db.MAS_DCN_CUST.Where(s => s.DCN_CUST_ID == (selectID)).FirstOrDefault();
            return Json(Data, JsonRequestBehavior.AllowGet);
        }

        #region Insert
        /// <summary>
        /// Creates a sale document from model-bound posted data: a header, detail rows, one
        /// AVY_SALES_FOTR_WNNG footer and discount rows. Each row is saved with its own
        /// SaveChanges, so if a later step throws, rows already saved stay and the exception
        /// propagates. Children take SALE_DOC_ID from their own posted fields, not from the header,
        /// so the client must send the same id in every part.
        /// </summary>
        [HttpPost]
        public ActionResult TFRSALDT02_INSERT_WNNG(AVY_SALES_HDR AVY_SALES_HDR, List<AVY_SALES_DTL> AVY_SALES_DTL, AVY_SALES_FOTR_WNNG AVY_SALES_FOTR_WNNG, List<AVY_SALES_FOTR_DCN> AVY_SALES_FOTR_DCN)
        {
            try
            {
                // Fields are copied onto a fresh entity instead of adding the bound object, so
                // only the listed columns are set. RCRD_DT is stamped with the server clock.
                var _h = new AVY_SALES_HDR();
                _h.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _h.SITE_ID = AVY_SALES_HDR.SITE_ID;
                // A posted USR_ID of 0 is stored as 1.
                _h.USR_ID = AVY_SALES_HDR.USR_ID == 0?1: AVY_SALES_HDR.USR_ID;
                _h.RCRD_DT = DateTime.Now;
                _h.SALE_DT = AVY_SALES_HDR.SALE_DT;
                _h.PD_TP = AVY_SALES_HDR.PD_TP;
                _h.CST_ID = AVY_SALES_HDR.CST_ID;
                _h.WGHT_PPR_ID = AVY_SALES_HDR.WGHT_PPR_ID;
                _h.NET_PRC_AMT = AVY_SALES_HDR.NET_PRC_AMT;
                _h.CONSIGNEE = AVY_SALES_HDR.CONSIGNEE;
                _h.SHIPPER = AVY_SALES_HDR.SHIPPER;
                _h.AUDITER = AVY_SALES_HDR.AUDITER;
                _h.SIGNATORY = AVY_SALES_HDR.SIGNATORY;
                tfr_db.Entry(_h).State = EntityState.Added;
                // The header is committed before any child is looked at. If this save fails,
                // nothing else from the post is written.
                tfr_db.SaveChanges();

                // A missing detail list is treated as empty.
                foreach (var field in AVY_SALES_DTL ?? new List<AVY_SALES_DTL>())
                {
                    // An existing row with the same SALE_DOC_ID and SEQ is left untouched, so a
                    // repeated post neither duplicates nor overwrites that detail.
                    var _d = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.SEQ == field.SEQ).FirstOrDefault();
                    // Rows with an empty HSG_ID, or with an amount or weight of zero or less, are
                    // skipped. A null HSG_ID passes this test because it is only compared with "".
                    if (_d == null && field.HSG_ID != "" && field.PD_AMT > 0 && field.PD_WGHT > 0)
                    {
                        var _m = new WelnoMex.Areas.Transfer.Models.AVY_SALES_DTL();
                        _m.SALE_DOC_ID        = field.SALE_DOC_ID       ;
                        _m.SEQ                = field.SEQ               ;
                        _m.PD_AMT             = field.PD_AMT            ;
                        _m.PD_WGHT            = field.PD_WGHT           ;
                        _m.PD_WGHT_AV         = field.PD_WGHT_AV        ;
                        _m.HSG_ID             = field.HSG_ID            ;
                        tfr_db.Entry(_m).State = EntityState.Added;
                        tfr_db.SaveChanges();
                    }
                }

                // Only one footer per SALE_DOC_ID is written. If one already exists, the posted
                // footer is ignored rather than merged.
                var _f = tfr_db.AVY_SALES_FOTR_WNNG.Where(s => s.SALE_DOC_ID == AVY_SALES_FOTR_WNNG.SALE_DOC_ID).FirstOrDefault();
                if (_f == null)
                {
                    var _w = new AVY_SALES_FOTR_WNNG();
                    _w.SALE_DOC_ID =        AVY_SALES_FOTR_WNNG.SALE_DOC_ID                ;
                    _w.PD_TP =              AVY_SALES_FOTR_WNNG.PD_TP                      ;
                    _w.PD_DESC =            AVY_SALES_FOTR_WNNG.PD_DESC                    ;
                    _w.PD_TOT_QTY =         AVY_SALES_FOTR_WNNG.PD_TOT_QTY                 ;
                    _w.PD_PER_UNIT=         AVY_SALES_FOTR_WNNG.PD_PER_UNIT                ;
                    _w.VCNE_DESC =          AVY_SALES_FOTR_WNNG.VCNE_DESC                  ;
                    _w.VCNE_PER_UNIT=       AVY_SALES_FOTR_WNNG.VCNE_PER_UNIT              ;
                    _w.LGST_DESC =          AVY_SALES_FOTR_WNNG.LGST_DESC                  ;
                    _w.LGST_PER_UNIT=       AVY_SALES_FOTR_WNNG.LGST_PER_UNIT              ;
                    _w.OTHR_PLS_DESC  =     AVY_SALES_FOTR_WNNG.OTHR_PLS_DESC              ;
                    _w.OTHR_PLS_PER_UNIT =  AVY_SALES_FOTR_WNNG.OTHR_PLS_PER_UNIT          ;
                    _w.OTHR_MNS_1_DESC =    AVY_SALES_FOTR_WNNG.OTHR_MNS_1_DESC            ;
                    _w.OTHR_MNS_1_PER_UNIT= AVY_SALES_FOTR_WNNG.OTHR_MNS_1_PER_UNIT        ;
                    _w.OTHR_MNS_2_DESC =    AVY_SALES_FOTR_WNNG.OTHR_MNS_2_DESC            ;
                    _w.OTHR_MNS_2_PER_UNIT= AVY_SALES_FOTR_WNNG.OTHR_MNS_2_PER_UNIT        ;
                    _w.AV_WGHT =            AVY_SALES_FOTR_WNNG.AV_WGHT                    ;
                    _w.NET_WGHT =           AVY_SALES_FOTR_WNNG.NET_WGHT                   ;
                    _w.TOT_AMT =            AVY_SALES_FOTR_WNNG.TOT_AMT                    ;
                    _w.DIS_AMT =            AVY_SALES_FOTR_WNNG.DIS_AMT                    ;
                    _w.NET_AMT =            AVY_SALES_FOTR_WNNG.NET_AMT                    ;
                    tfr_db.Entry(_w).State = EntityState.Added;
                    tfr_db.SaveChanges();
                }

                // Discount rows are keyed by SALE_DOC_ID plus DCN_CUST_ID. A pair already stored
                // is skipped rather than duplicated, and a null discount list adds nothing.
                if (AVY_SALES_FOTR_DCN != null)
                {
                    foreach (var field in AVY_SALES_FOTR_DCN)
                    {
                        var _n = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.DCN_CUST_ID == field.DCN_CUST_ID).FirstOrDefault();
                        if (_n == null)
                        {
                            var _a = new WelnoMex.Areas.Transfer.Models.AVY_SALES_FOTR_DCN();
                            _a.SALE_DOC_ID        = field.SALE_DOC_ID               ;
                            _a.DCN_CUST_ID        = field.DCN_CUST_ID               ;
                            _a.TP_PIG             = field.TP_PIG                    ;
                            _a.CASE_OF_DCN        = field.CASE_OF_DCN               ;
                            _a.DCN_QTY            = field.DCN_QTY                   ;
                            _a.DCN_FOR_CTR_CUST_AMT=field.DCN_FOR_CTR_CUST_AMT      ;
                            _a.DCN_UNIT           = field.DCN_UNIT                  ;
                            _a.TOT_AMT            = field.TOT_AMT                   ;
                            tfr_db.Entry(_a).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                    }
                }
                // Returns the header entity built above, serialized as JSON.
                return Json(_h);
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Follows the same steps as TFRSALDT02_INSERT_WNNG, except the footer goes to
        /// AVY_SALES_FOTR_NRSRY and also carries STD_WGHT, EXD_STD_WGHT and EXD_STD_WGHT_PER_UNIT.
        /// Model binding looks for the footer under the parameter name AVY_SALE_FOTR_NRSRY, so the
        /// posted form keys must use that prefix.
        /// </summary>
        [HttpPost]
        public ActionResult TFRSALDT02_INSERT_NRS(AVY_SALES_HDR AVY_SALES_HDR, List<AVY_SALES_DTL> AVY_SALES_DTL, AVY_SALES_FOTR_NRSRY AVY_SALE_FOTR_NRSRY, List<AVY_SALES_FOTR_DCN> AVY_SALES_FOTR_DCN)
        {
            try
            {
                var _h = new AVY_SALES_HDR();
                _h.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _h.SITE_ID = AVY_SALES_HDR.SITE_ID;
                _h.USR_ID = AVY_SALES_HDR.USR_ID == 0 ? 1 : AVY_SALES_HDR.USR_ID;
                _h.RCRD_DT = DateTime.Now;
                _h.SALE_DT = AVY_SALES_HDR.SALE_DT;
                _h.PD_TP = AVY_SALES_HDR.PD_TP;
                _h.CST_ID = AVY_SALES_HDR.CST_ID;
                _h.WGHT_PPR_ID = AVY_SALES_HDR.WGHT_PPR_ID;
                _h.NET_PRC_AMT = AVY_SALES_HDR.NET_PRC_AMT;
                _h.CONSIGNEE = AVY_SALES_HDR.CONSIGNEE;
                _h.SHIPPER = AVY_SALES_HDR.SHIPPER;
                _h.AUDITER = AVY_SALES_HDR.AUDITER;
                _h.SIGNATORY = AVY_SALES_HDR.SIGNATORY;
                tfr_db.Entry(_h).State = EntityState.Added;
                tfr_db.SaveChanges();

                foreach (var field in AVY_SALES_DTL ?? new List<AVY_SALES_DTL>())
                {
                    var _d = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.SEQ == field.SEQ).FirstOrDefault();
                    // Uses the same skip rules as the other inserts: an existing SEQ, an empty
                    // HSG_ID, or an amount or weight that is zero or negative.
                    if (_d == null && field.HSG_ID != "" && field.PD_AMT > 0 && field.PD_WGHT > 0)
                    {
                        var _m = new WelnoMex.Areas.Transfer.Models.AVY_SALES_DTL();
                        _m.SALE_DOC_ID = field.SALE_DOC_ID;
                        _m.SEQ = field.SEQ;
                        _m.PD_AMT = field.PD_AMT;
                        _m.PD_WGHT = field.PD_WGHT;
                        _m.PD_WGHT_AV = field.PD_WGHT_AV;
                        _m.HSG_ID = field.HSG_ID;
                        tfr_db.Entry(_m).State = EntityState.Added;
                        tfr_db.SaveChanges();
                    }
                }

                // As with the other footer kind, an existing row for this SALE_DOC_ID keeps its
                // values and the posted footer is dropped.
                var _f = tfr_db.AVY_SALES_FOTR_NRSRY.Where(s => s.SALE_DOC_ID == AVY_SALE_FOTR_NRSRY.SALE_DOC_ID).FirstOrDefault();
                if (_f == null)
                {
                    var _w = new AVY_SALES_FOTR_NRSRY();
                    _w.SALE_DOC_ID = AVY_SALE_FOTR_NRSRY.SALE_DOC_ID;
                    _w.PD_TP = AVY_SALE_FOTR_NRSRY.PD_TP;
                    _w.PD_DESC = AVY_SALE_FOTR_NRSRY.PD_DESC;
                    _w.PD_TOT_QTY = AVY_SALE_FOTR_NRSRY.PD_TOT_QTY;
                    _w.PD_PER_UNIT = AVY_SALE_FOTR_NRSRY.PD_PER_UNIT;
                    _w.STD_WGHT = AVY_SALE_FOTR_NRSRY.STD_WGHT;
                    _w.EXD_STD_WGHT = AVY_SALE_FOTR_NRSRY.EXD_STD_WGHT;
                    _w.EXD_STD_WGHT_PER_UNIT = AVY_SALE_FOTR_NRSRY.EXD_STD_WGHT_PER_UNIT;
                    _w.VCNE_DESC = AVY_SALE_FOTR_NRSRY.VCNE_DESC;
                    _w.VCNE_PER_UNIT = AVY_SALE_FOTR_NRSRY.VCNE_PER_UNIT;
                    _w.LGST_DESC = AVY_SALE_FOTR_NRSRY.LGST_DESC;
                    _w.LGST_PER_UNIT = AVY_SALE_FOTR_NRSRY.LGST_PER_UNIT;
                    _w.OTHR_PLS_DESC = AVY_SALE_FOTR_NRSRY.OTHR_PLS_DESC;
                    _w.OTHR_PLS_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_PLS_PER_UNIT;
                    _w.OTHR_MNS_1_DESC = AVY_SALE_FOTR_NRSRY.OTHR_MNS_1_DESC;
                    _w.OTHR_MNS_1_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_MNS_1_PER_UNIT;
                    _w.OTHR_MNS_2_DESC = AVY_SALE_FOTR_NRSRY.OTHR_MNS_2_DESC;
                    _w.OTHR_MNS_2_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_MNS_2_PER_UNIT;
                    _w.AV_WGHT = AVY_SALE_FOTR_NRSRY.AV_WGHT;
                    _w.NET_WGHT = AVY_SALE_FOTR_NRSRY.NET_WGHT;
                    _w.TOT_AMT = AVY_SALE_FOTR_NRSRY.TOT_AMT;
                    _w.DIS_AMT = AVY_SALE_FOTR_NRSRY.DIS_AMT;
                    _w.NET_AMT = AVY_SALE_FOTR_NRSRY.NET_AMT;
                    tfr_db.Entry(_w).State = EntityState.Added;
                    tfr_db.SaveChanges();
                }

                // Discount rows follow the same once-per-customer rule as in the WNNG insert.
                if (AVY_SALES_FOTR_DCN != null)
                {
                    foreach (var field in AVY_SALES_FOTR_DCN)
                    {
                        var _n = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.DCN_CUST_ID == field.DCN_CUST_ID).FirstOrDefault();
                        if (_n == null)
                        {
                            var _a = new WelnoMex.Areas.Transfer.Models.AVY_SALES_FOTR_DCN();
                            _a.SALE_DOC_ID = field.SALE_DOC_ID;
                            _a.DCN_CUST_ID = field.DCN_CUST_ID;
                            _a.TP_PIG = field.TP_PIG;
                            _a.CASE_OF_DCN = field.CASE_OF_DCN;
                            _a.DCN_QTY = field.DCN_QTY;
                            _a.DCN_FOR_CTR_CUST_AMT = field.DCN_FOR_CTR_CUST_AMT;
                            _a.DCN_UNIT = field.DCN_UNIT;
                            _a.TOT_AMT = field.TOT_AMT;
                            tfr_db.Entry(_a).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                    }
                }
                return Json(_h);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Creates only a header and detail rows, with no footer or discount rows. USR_ID is always
        /// 1, and NET_PRC_AMT, CONSIGNEE, SHIPPER, AUDITER and SIGNATORY are not copied, so they
        /// keep whatever the new entity holds.
        /// </summary>
        [HttpPost]
        public ActionResult TFRSALDT02_INSERT_BRDR(AVY_SALES_HDR AVY_SALES_HDR, List<AVY_SALES_DTL> AVY_SALES_DTL)
        {
            try
            {
                var _h = new AVY_SALES_HDR();
                _h.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _h.SITE_ID = AVY_SALES_HDR.SITE_ID;
                _h.USR_ID = 1;
                _h.RCRD_DT = DateTime.Now;
                _h.SALE_DT = AVY_SALES_HDR.SALE_DT;
                _h.PD_TP = AVY_SALES_HDR.PD_TP;
                _h.CST_ID = AVY_SALES_HDR.CST_ID;
                _h.WGHT_PPR_ID = AVY_SALES_HDR.WGHT_PPR_ID;
                tfr_db.Entry(_h).State = EntityState.Added;
                tfr_db.SaveChanges();

                foreach (var field in AVY_SALES_DTL ?? new List<AVY_SALES_DTL>())
                {
                    var _d = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.SEQ == field.SEQ).FirstOrDefault();
                    // Besides the shared skip rules, these rows also store BRDR_ID, GND and
                    // BRDR_F, which the other two inserts do not set.
                    if (_d == null && field.HSG_ID != "" && field.PD_AMT > 0 && field.PD_WGHT > 0)
                    {
                        var _m = new WelnoMex.Areas.Transfer.Models.AVY_SALES_DTL();
                        _m.SALE_DOC_ID = field.SALE_DOC_ID;
                        _m.SEQ = field.SEQ;
                        _m.BRDR_ID = field.BRDR_ID;
                        _m.GND = field.GND;
                        _m.HSG_ID = field.HSG_ID;
                        _m.BRDR_F = field.BRDR_F;
                        _m.PD_AMT = field.PD_AMT;
                        _m.PD_WGHT = field.PD_WGHT;
                        _m.PD_WGHT_AV = field.PD_WGHT_AV;
                        tfr_db.Entry(_m).State = EntityState.Added;
                        tfr_db.SaveChanges();
                    }
                }
                return Json(_h);
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion

        #endregion

        #region TFRSALDT03
        /// <summary>
        /// Prepares the edit page for one document. The filters are echoed back, the housing list
        /// is narrowed by the stored product type, and the header entity becomes the view model.
        /// </summary>
        public ActionResult TFRSALDT03(string[] searchSiteid, string searchSALno, DateTime? searchDateForm, DateTime? searchDateTo, string[] searchProductType, string SALE_DOC_ID)
        {

            ViewBag.searchSiteid = searchSiteid;
            ViewBag.searchSALno = searchSALno;
            ViewBag.searchDateForm = searchDateForm;
            ViewBag.searchDateTo = searchDateTo;
            ViewBag.searchProductType = searchProductType;
            //Dropdown
            int PD_TP = tfr_db.AVY_SALES_HDR.Where(s => s.SALE_DOC_ID == SALE_DOC_ID).Select(s => s.PD_TP).FirstOrDefault();
            // Product type 2 maps to B, 3 maps to C, and everything else, including 0, maps to F.
            // Get_Housing uses the same two mappings but leaves other ids empty.
            string HSG_TP_CODE = 
                PD_TP == 2 ? "B" : 
                PD_TP == 3 ? "C" : 
                "F";

            ViewBag.MAS_COMPANY = mas_db.MAS_COMPANY.ToList();
            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => SessionTimeoutAttribute.SITE_ID_ACCESS.Contains(s.SITE_ID)).ToList();
            ViewBag.MAS_CST = mas_db.MAS_CST.ToList();
            ViewBag.MAS_CST_ADR = mas_db.MAS_CST_ADR.ToList();
            ViewBag.MAS_USR = norrera_db.MAS_USR.ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.Where(s => s.HSG_TP_CODE == HSG_TP_CODE).ToList();
            ViewBag.MAS_DCN_CUST = mas_db.MAS_DCN_CUST.ToList();
            //End

            AVY_SALES_HDR AVY_SALES_HDR = tfr_db.AVY_SALES_HDR.Where(x => x.SALE_DOC_ID == SALE_DOC_ID).FirstOrDefault();
            // When SALE_DOC_ID matches no header, FirstOrDefault gives null and the view receives
            // a null model.
            return View(AVY_SALES_HDR);
        }

        /// <summary>
        /// Returns the detail rows of one document in {data: [...]} form. Each row is projected to
        /// an anonymous object with an added UK_KEY.
        /// </summary>
        public ActionResult TFRSALDT03_SELECT_WNNG_DETAIL(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo, string SALE_DOC_ID)
        {
            var field = new
            {
                SALE_DOC_ID = SALE_DOC_ID
            };
            try
            {
                // UK_KEY joins the document id, a double hyphen, a literal 0 and the row key. For
                // SALE_DOC_ID DO12yy-0008 and AVY_SALE_DTL_SK 42, it reads DO12yy-0008--042.
                var _Data = tfr_db.AVY_SALES_DTL.Where(data => data.SALE_DOC_ID == field.SALE_DOC_ID)
                    .Select(data => new { 
                        UK_KEY= field.SALE_DOC_ID+"--"+"0"+ data.AVY_SALE_DTL_SK,
                        AVY_SALE_DTL_SK = data.AVY_SALE_DTL_SK ,
                        SALE_DOC_ID     = data.SALE_DOC_ID     ,
                        SEQ             = data.SEQ             ,
                        BRDR_F          = data.BRDR_F          ,
                        GND             = data.GND             ,
                        BRDR_ID         = data.BRDR_ID         ,
                        PD_AMT          = data.PD_AMT          ,
                        PD_WGHT         = data.PD_WGHT         ,
                        PD_WGHT_AV      = data.PD_WGHT_AV      ,
                        HSG_ID          = data.HSG_ID
                    }).ToList();
                // AllowGet lets MVC return this JSON to a GET request. An unknown id gives data as
                // an empty array.
                return Json(new { data = _Data }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult TFRSALDT03_SELECT_WNNG_FOOTER(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo, string SALE_DOC_ID)
        {
            
            try
            {
                // Returns the single WNNG footer as {data: footer}, with data null when the
                // document has none.
                var _Query = tfr_db.AVY_SALES_FOTR_WNNG.Where(s => s.SALE_DOC_ID == SALE_DOC_ID).FirstOrDefault();

                return Json(new { data = _Query }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same query and projection as TFRSALDT03_SELECT_WNNG_DETAIL, because both insert
        /// paths write their details to AVY_SALES_DTL.
        /// </summary>
        public ActionResult TFRSALDT03_SELECT_NRS_DETAIL(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo, string SALE_DOC_ID)
        {
            var field = new
            {
                SALE_DOC_ID = SALE_DOC_ID
            };
            try
            {
                var _Data = tfr_db.AVY_SALES_DTL.Where(data => data.SALE_DOC_ID == field.SALE_DOC_ID)
                    .Select(data => new {
                        UK_KEY = field.SALE_DOC_ID + "--" + "0" + data.AVY_SALE_DTL_SK,
                        AVY_SALE_DTL_SK = data.AVY_SALE_DTL_SK,
                        SALE_DOC_ID = data.SALE_DOC_ID,
                        SEQ = data.SEQ,
                        BRDR_F = data.BRDR_F,
                        GND = data.GND,
                        BRDR_ID = data.BRDR_ID,
                        PD_AMT = data.PD_AMT,
                        PD_WGHT = data.PD_WGHT,
                        PD_WGHT_AV = data.PD_WGHT_AV,
                        HSG_ID = data.HSG_ID
                    }).ToList();
                return Json(new { data = _Data }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public ActionResult TFRSALDT03_SELECT_NRS_FOOTER(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo, string SALE_DOC_ID)
        {

            try
            {
                // Same as the WNNG footer read, but from AVY_SALES_FOTR_NRSRY; data is null when
                // no row exists.
                var _Query = tfr_db.AVY_SALES_FOTR_NRSRY.Where(s => s.SALE_DOC_ID == SALE_DOC_ID).FirstOrDefault();

                return Json(new { data = _Query }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ActionResult TFRSALDT03_SELECT_FDCN(string[] searchSiteid, string searchMVtno, DateTime? searchDateForm, DateTime? searchDateTo, string SALE_DOC_ID)
        {
            var field = new
            {
                SALE_DOC_ID = SALE_DOC_ID
            };
            try
            {
                // UK_KEY is built the same way as for details, from the document id and
                // AVY_SALE_FOTR_DCN_SK.
                var _Data = tfr_db.AVY_SALES_FOTR_DCN.Where(data => data.SALE_DOC_ID == field.SALE_DOC_ID)
                    .Select(data => new {
                        UK_KEY = field.SALE_DOC_ID + "--" + "0" + data.AVY_SALE_FOTR_DCN_SK,
                        AVY_SALE_FOTR_DCN_SK = data.AVY_SALE_FOTR_DCN_SK,
                        SALE_DOC_ID = data.SALE_DOC_ID,
                        DCN_CUST_ID = data.DCN_CUST_ID,
                        TP_PIG = data.TP_PIG,
                        CASE_OF_DCN = data.CASE_OF_DCN,
                        DCN_QTY = data.DCN_QTY,
                        DCN_FOR_CTR_CUST_AMT = data.DCN_FOR_CTR_CUST_AMT,
                        DCN_UNIT = data.DCN_UNIT,
                        TOT_AMT = data.TOT_AMT,
                    }).ToList();
                // An unknown SALE_DOC_ID returns data as an empty array.
                return Json(new { data = _Data }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Update
        /// <summary>
        /// Makes a WNNG-type document match the posted data in a fixed order. First, discount and
        /// detail rows absent from the post are deleted. Then the header is overwritten, details
        /// and discounts are upserted, and the footer is updated if one exists. Every step commits
        /// on its own, so a failure partway keeps the deletions and writes done before it.
        /// </summary>
        [HttpPost]
        public ActionResult TFRSALDT03_UPDATE_WNNG(AVY_SALES_HDR AVY_SALES_HDR, List<AVY_SALES_DTL> AVY_SALES_DTL, AVY_SALES_FOTR_WNNG AVY_SALES_FOTR_WNNG, List<AVY_SALES_FOTR_DCN> AVY_SALES_FOTR_DCN)
        {
            try
            {
                // Discount rows whose DCN_CUST_ID is not in the posted list are removed, and a
                // null list removes every discount row of the document. Example: stored customers
                // 1, 2 and 3 with posted 1 and 3 delete only customer 2.
                var _DCN = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).ToList();
                var _DDCN = _DCN.Where(a => !(AVY_SALES_FOTR_DCN != null && AVY_SALES_FOTR_DCN.Any(s => s.DCN_CUST_ID == a.DCN_CUST_ID))).ToList();
                if (_DDCN.Count() > 0)
                {
                    foreach (var del in _DDCN)
                    {
                        tfr_db.AVY_SALES_FOTR_DCN.Remove(del);
                    }
                    tfr_db.SaveChanges();
                }

                // Detail rows are matched by SEQ alone. A stored SEQ missing from the post is
                // deleted, and a null detail list deletes every detail of this document.
                var _BIN = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).ToList();
                var _DBIN = _BIN.Where(a => !(AVY_SALES_DTL != null && AVY_SALES_DTL.Any(s => s.SEQ == a.SEQ))).ToList();

                if (_DBIN.Count() > 0)
                {
                    foreach (var del in _DBIN)
                    {
                        tfr_db.AVY_SALES_DTL.Remove(del);
                    }
                    tfr_db.SaveChanges();
                }



                // The header must already exist, because the assignments below run on whatever
                // FirstOrDefault returns. By this point the deletions above are already saved.
                var _pp = tfr_db.AVY_SALES_HDR.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).FirstOrDefault();
                _pp.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _pp.SITE_ID = AVY_SALES_HDR.SITE_ID;
                // As on insert, USR_ID 0 becomes 1, and RCRD_DT is restamped on every edit.
                _pp.USR_ID = AVY_SALES_HDR.USR_ID == 0 ? 1 : AVY_SALES_HDR.USR_ID;
                _pp.RCRD_DT = DateTime.Now;
                _pp.SALE_DT = AVY_SALES_HDR.SALE_DT;
                _pp.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _pp.CST_ID = AVY_SALES_HDR.CST_ID;
                _pp.WGHT_PPR_ID = AVY_SALES_HDR.WGHT_PPR_ID;
                // NET_PRC_AMT is taken from the posted footer's NET_AMT, not from the posted
                // header, so the header carries the footer's net amount. PD_TP is not among the
                // columns rewritten.
                _pp.NET_PRC_AMT = AVY_SALES_FOTR_WNNG.NET_AMT;
                _pp.CONSIGNEE = AVY_SALES_HDR.CONSIGNEE;
                _pp.SHIPPER = AVY_SALES_HDR.SHIPPER;
                _pp.AUDITER = AVY_SALES_HDR.AUDITER;
                _pp.SIGNATORY = AVY_SALES_HDR.SIGNATORY;
                tfr_db.Entry(_pp).State = EntityState.Modified;
                tfr_db.SaveChanges();

                foreach (var field in AVY_SALES_DTL ?? new List<AVY_SALES_DTL>())
                {
                    // Unlike the inserts, this test rejects only a null HSG_ID, so an empty HSG_ID
                    // is accepted here. Rows that fail the test are neither updated nor deleted,
                    // because their SEQ was posted and survived the deletion step.
                    if (field.HSG_ID != null && field.PD_AMT > 0 && field.PD_WGHT > 0)
                    {
                        var _m = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.SEQ == field.SEQ).FirstOrDefault();
                        // A new SEQ is inserted. An existing one has its amount, weights and
                        // HSG_ID overwritten while its SALE_DOC_ID and SEQ stay.
                        if (_m == null)
                        {
                            var _p = new WelnoMex.Areas.Transfer.Models.AVY_SALES_DTL();
                            _p.SALE_DOC_ID = field.SALE_DOC_ID;
                            _p.SEQ = field.SEQ;
                            _p.PD_AMT = field.PD_AMT;
                            _p.PD_WGHT = field.PD_WGHT;
                            _p.PD_WGHT_AV = field.PD_WGHT_AV;
                            _p.HSG_ID = field.HSG_ID;
                            tfr_db.Entry(_p).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            // The tracked row from the lookup above is changed in place and marked
                            // Modified before its own save.
                            _m.PD_AMT = field.PD_AMT;
                            _m.PD_WGHT = field.PD_WGHT;
                            _m.PD_WGHT_AV = field.PD_WGHT_AV;
                            _m.HSG_ID = field.HSG_ID;
                            tfr_db.Entry(_m).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }



                // The footer is only updated here, never created. A document without a WNNG footer
                // still has none after an edit.
                var _f = tfr_db.AVY_SALES_FOTR_WNNG.Where(s => s.SALE_DOC_ID == AVY_SALES_FOTR_WNNG.SALE_DOC_ID).FirstOrDefault();
                if (_f != null)
                {
                    _f.SALE_DOC_ID= AVY_SALES_FOTR_WNNG.SALE_DOC_ID         ;
                    _f.PD_TP= AVY_SALES_FOTR_WNNG.PD_TP                     ;
                    _f.PD_DESC= AVY_SALES_FOTR_WNNG.PD_DESC                 ;
                    _f.PD_TOT_QTY= AVY_SALES_FOTR_WNNG.PD_TOT_QTY           ;
                    _f.PD_PER_UNIT= AVY_SALES_FOTR_WNNG.PD_PER_UNIT         ;
                    _f.VCNE_DESC= AVY_SALES_FOTR_WNNG.VCNE_DESC             ;
                    _f.VCNE_PER_UNIT= AVY_SALES_FOTR_WNNG.VCNE_PER_UNIT     ;
                    _f.LGST_DESC= AVY_SALES_FOTR_WNNG.LGST_DESC             ;
                    _f.LGST_PER_UNIT= AVY_SALES_FOTR_WNNG.LGST_PER_UNIT     ;
                    _f.OTHR_PLS_DESC= AVY_SALES_FOTR_WNNG.OTHR_PLS_DESC     ;
                    _f.OTHR_PLS_PER_UNIT= AVY_SALES_FOTR_WNNG.OTHR_PLS_PER_UNIT;
                    _f.OTHR_MNS_1_DESC= AVY_SALES_FOTR_WNNG.OTHR_MNS_1_DESC    ;
                    _f.OTHR_MNS_1_PER_UNIT= AVY_SALES_FOTR_WNNG.OTHR_MNS_1_PER_UNIT;
                    _f.OTHR_MNS_2_DESC= AVY_SALES_FOTR_WNNG.OTHR_MNS_2_DESC    ;
                    _f.OTHR_MNS_2_PER_UNIT= AVY_SALES_FOTR_WNNG.OTHR_MNS_2_PER_UNIT;
                    _f.AV_WGHT= AVY_SALES_FOTR_WNNG.AV_WGHT                 ;
                    _f.NET_WGHT= AVY_SALES_FOTR_WNNG.NET_WGHT               ;
                    _f.TOT_AMT= AVY_SALES_FOTR_WNNG.TOT_AMT                 ;
                    _f.DIS_AMT= AVY_SALES_FOTR_WNNG.DIS_AMT                 ;
                    _f.NET_AMT= AVY_SALES_FOTR_WNNG.NET_AMT                 ;
                    tfr_db.Entry(_f).State = EntityState.Modified;
                    tfr_db.SaveChanges();
                }

                // Each posted discount is inserted or overwritten by SALE_DOC_ID and DCN_CUST_ID.
                // When every posted row carries the header's SALE_DOC_ID, the stored customers
                // match the posted ones after both steps.
                if (AVY_SALES_FOTR_DCN != null)
                {
                    foreach (var field in AVY_SALES_FOTR_DCN)
                    {
                        var _d = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.DCN_CUST_ID == field.DCN_CUST_ID).FirstOrDefault();
                        if (_d == null)
                        {
                            var _n = new WelnoMex.Areas.Transfer.Models.AVY_SALES_FOTR_DCN();
                            _n.SALE_DOC_ID = field.SALE_DOC_ID;
                            _n.DCN_CUST_ID = field.DCN_CUST_ID;
                            _n.TP_PIG = field.TP_PIG;
                            _n.CASE_OF_DCN = field.CASE_OF_DCN;
                            _n.DCN_QTY = field.DCN_QTY;
                            _n.DCN_FOR_CTR_CUST_AMT = field.DCN_FOR_CTR_CUST_AMT;
                            _n.DCN_UNIT = field.DCN_UNIT;
                            _n.TOT_AMT = field.TOT_AMT;
                            tfr_db.Entry(_n).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            _d.SALE_DOC_ID = field.SALE_DOC_ID;
                            _d.DCN_CUST_ID = field.DCN_CUST_ID;
                            _d.TP_PIG = field.TP_PIG;
                            _d.CASE_OF_DCN = field.CASE_OF_DCN;
                            _d.DCN_QTY = field.DCN_QTY;
                            _d.DCN_FOR_CTR_CUST_AMT = field.DCN_FOR_CTR_CUST_AMT;
                            _d.DCN_UNIT = field.DCN_UNIT;
                            _d.TOT_AMT = field.TOT_AMT;
                            tfr_db.Entry(_d).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }
                // Returned only after every step above has completed. Failures reach the caller as
                // the rethrown exception.
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Follows the same sequence as TFRSALDT03_UPDATE_WNNG, using the AVY_SALES_FOTR_NRSRY
        /// footer, whose STD_WGHT, EXD_STD_WGHT and EXD_STD_WGHT_PER_UNIT columns are overwritten
        /// too.
        /// </summary>
        [HttpPost]
        public ActionResult TFRSALDT03_UPDATE_NRS(AVY_SALES_HDR AVY_SALES_HDR, List<AVY_SALES_DTL> AVY_SALES_DTL, AVY_SALES_FOTR_NRSRY AVY_SALE_FOTR_NRSRY, List<AVY_SALES_FOTR_DCN> AVY_SALES_FOTR_DCN)
        {
            try
            {
                // Discounts and details are deleted exactly as in the WNNG update: any row whose
                // DCN_CUST_ID or SEQ is not posted is removed.
                var _DCN = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).ToList();
                var _DDCN = _DCN.Where(a => !(AVY_SALES_FOTR_DCN != null && AVY_SALES_FOTR_DCN.Any(s => s.DCN_CUST_ID == a.DCN_CUST_ID))).ToList();
                if (_DDCN.Count() > 0)
                {
                    foreach (var del in _DDCN)
                    {
                        tfr_db.AVY_SALES_FOTR_DCN.Remove(del);
                    }
                    tfr_db.SaveChanges();
                }

                var _BIN = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).ToList();
                var _DBIN = _BIN.Where(a => !(AVY_SALES_DTL != null && AVY_SALES_DTL.Any(s => s.SEQ == a.SEQ))).ToList();

                if (_DBIN.Count() > 0)
                {
                    foreach (var del in _DBIN)
                    {
                        tfr_db.AVY_SALES_DTL.Remove(del);
                    }
                    tfr_db.SaveChanges();
                }



                var _pp = tfr_db.AVY_SALES_HDR.Where(s => s.SALE_DOC_ID == AVY_SALES_HDR.SALE_DOC_ID).FirstOrDefault();
                _pp.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _pp.SITE_ID = AVY_SALES_HDR.SITE_ID;
                _pp.USR_ID = AVY_SALES_HDR.USR_ID == 0 ? 1 : AVY_SALES_HDR.USR_ID;
                _pp.RCRD_DT = DateTime.Now;
                _pp.SALE_DT = AVY_SALES_HDR.SALE_DT;
                _pp.SALE_DOC_ID = AVY_SALES_HDR.SALE_DOC_ID;
                _pp.CST_ID = AVY_SALES_HDR.CST_ID;
                _pp.WGHT_PPR_ID = AVY_SALES_HDR.WGHT_PPR_ID;
                // NET_PRC_AMT again comes from the posted footer's NET_AMT.
                _pp.NET_PRC_AMT = AVY_SALE_FOTR_NRSRY.NET_AMT;
                _pp.CONSIGNEE = AVY_SALES_HDR.CONSIGNEE;
                _pp.SHIPPER = AVY_SALES_HDR.SHIPPER;
                _pp.AUDITER = AVY_SALES_HDR.AUDITER;
                _pp.SIGNATORY = AVY_SALES_HDR.SIGNATORY;
                tfr_db.Entry(_pp).State = EntityState.Modified;
                tfr_db.SaveChanges();

                foreach (var field in AVY_SALES_DTL ?? new List<AVY_SALES_DTL>())
                {
                    // Rows with a null HSG_ID are skipped and left as stored, as in the WNNG
                    // update.
                    if (field.HSG_ID != null && field.PD_AMT > 0 && field.PD_WGHT > 0)
                    {
                        var _m = tfr_db.AVY_SALES_DTL.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.SEQ == field.SEQ).FirstOrDefault();
                        if (_m == null)
                        {
                            var _p = new WelnoMex.Areas.Transfer.Models.AVY_SALES_DTL();
                            _p.SALE_DOC_ID = field.SALE_DOC_ID;
                            _p.SEQ = field.SEQ;
                            _p.PD_AMT = field.PD_AMT;
                            _p.PD_WGHT = field.PD_WGHT;
                            _p.PD_WGHT_AV = field.PD_WGHT_AV;
                            _p.HSG_ID = field.HSG_ID;
                            tfr_db.Entry(_p).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            _m.PD_AMT = field.PD_AMT;
                            _m.PD_WGHT = field.PD_WGHT;
                            _m.PD_WGHT_AV = field.PD_WGHT_AV;
                            _m.HSG_ID = field.HSG_ID;
                            tfr_db.Entry(_m).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }



                // An existing NRSRY footer is overwritten, and none is created when it is missing.
                var _f = tfr_db.AVY_SALES_FOTR_NRSRY.Where(s => s.SALE_DOC_ID == AVY_SALE_FOTR_NRSRY.SALE_DOC_ID).FirstOrDefault();
                if (_f != null)
                {
                    _f.SALE_DOC_ID = AVY_SALE_FOTR_NRSRY.SALE_DOC_ID;
                    _f.PD_TP = AVY_SALE_FOTR_NRSRY.PD_TP;
                    _f.PD_DESC = AVY_SALE_FOTR_NRSRY.PD_DESC;
                    _f.PD_TOT_QTY = AVY_SALE_FOTR_NRSRY.PD_TOT_QTY;
                    _f.PD_PER_UNIT = AVY_SALE_FOTR_NRSRY.PD_PER_UNIT;
                    _f.VCNE_DESC = AVY_SALE_FOTR_NRSRY.VCNE_DESC;
                    _f.VCNE_PER_UNIT = AVY_SALE_FOTR_NRSRY.VCNE_PER_UNIT;
                    _f.STD_WGHT = AVY_SALE_FOTR_NRSRY.STD_WGHT;
                    _f.EXD_STD_WGHT = AVY_SALE_FOTR_NRSRY.EXD_STD_WGHT;
                    _f.EXD_STD_WGHT_PER_UNIT = AVY_SALE_FOTR_NRSRY.EXD_STD_WGHT_PER_UNIT;
                    _f.LGST_DESC = AVY_SALE_FOTR_NRSRY.LGST_DESC;
                    _f.LGST_PER_UNIT = AVY_SALE_FOTR_NRSRY.LGST_PER_UNIT;
                    _f.OTHR_PLS_DESC = AVY_SALE_FOTR_NRSRY.OTHR_PLS_DESC;
                    _f.OTHR_PLS_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_PLS_PER_UNIT;
                    _f.OTHR_MNS_1_DESC = AVY_SALE_FOTR_NRSRY.OTHR_MNS_1_DESC;
                    _f.OTHR_MNS_1_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_MNS_1_PER_UNIT;
                    _f.OTHR_MNS_2_DESC = AVY_SALE_FOTR_NRSRY.OTHR_MNS_2_DESC;
                    _f.OTHR_MNS_2_PER_UNIT = AVY_SALE_FOTR_NRSRY.OTHR_MNS_2_PER_UNIT;
                    _f.AV_WGHT = AVY_SALE_FOTR_NRSRY.AV_WGHT;
                    _f.NET_WGHT = AVY_SALE_FOTR_NRSRY.NET_WGHT;
                    _f.TOT_AMT = AVY_SALE_FOTR_NRSRY.TOT_AMT;
                    _f.DIS_AMT = AVY_SALE_FOTR_NRSRY.DIS_AMT;
                    _f.NET_AMT = AVY_SALE_FOTR_NRSRY.NET_AMT;
                    tfr_db.Entry(_f).State = EntityState.Modified;
                    tfr_db.SaveChanges();
                }

                // A null discount list skips the upsert, and the deletion step has already removed
                // every stored discount for the document.
                if (AVY_SALES_FOTR_DCN != null)
                {
                    foreach (var field in AVY_SALES_FOTR_DCN)
                    {
                        var _d = tfr_db.AVY_SALES_FOTR_DCN.Where(s => s.SALE_DOC_ID == field.SALE_DOC_ID && s.DCN_CUST_ID == field.DCN_CUST_ID).FirstOrDefault();
                        if (_d == null)
                        {
                            var _n = new WelnoMex.Areas.Transfer.Models.AVY_SALES_FOTR_DCN();
                            _n.SALE_DOC_ID = field.SALE_DOC_ID;
                            _n.DCN_CUST_ID = field.DCN_CUST_ID;
                            _n.TP_PIG = field.TP_PIG;
                            _n.CASE_OF_DCN = field.CASE_OF_DCN;
                            _n.DCN_QTY = field.DCN_QTY;
                            _n.DCN_FOR_CTR_CUST_AMT = field.DCN_FOR_CTR_CUST_AMT;
                            _n.DCN_UNIT = field.DCN_UNIT;
                            _n.TOT_AMT = field.TOT_AMT;
                            tfr_db.Entry(_n).State = EntityState.Added;
                            tfr_db.SaveChanges();
                        }
                        else
                        {
                            _d.SALE_DOC_ID = field.SALE_DOC_ID;
                            _d.DCN_CUST_ID = field.DCN_CUST_ID;
                            _d.TP_PIG = field.TP_PIG;
                            _d.CASE_OF_DCN = field.CASE_OF_DCN;
                            _d.DCN_QTY = field.DCN_QTY;
                            _d.DCN_FOR_CTR_CUST_AMT = field.DCN_FOR_CTR_CUST_AMT;
                            _d.DCN_UNIT = field.DCN_UNIT;
                            _d.TOT_AMT = field.TOT_AMT;
                            tfr_db.Entry(_d).State = EntityState.Modified;
                            tfr_db.SaveChanges();
                        }
                    }
                }
                return Json("");
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion
        #endregion

        /// <summary>
        /// MVC disposes the controller after the request. This releases all four contexts before
        /// base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                norrera_db.Dispose();
                mas_db.Dispose();
                hsg_db.Dispose();
                tfr_db.Dispose();
            }
            base.Dispose(disposing);
        }
    }


}
