/*
 * Serves the pages and JSON endpoints for "PS" rows of MAS_BRDR_ALL: a search page with a filtered
 * query, create and edit forms, and an Excel bulk upload. The upload runs in a fixed order.
 * BRDBPSDT04_Check_Upload saves the posted file under a GUID name in the AttachFile folder.
 * BRDBPSDT04_Verify opens it through OLE DB, loads the first sheet into dtexcel, and runs
 * CheckPSNull, CheckPSLength and CheckDupPS, stopping at the first that leaves a failure in
 * alertPS_Chk. BRDBPSDT04_UPLOAD then reads the file again, writes STG_BRDR_PS inside one
 * transaction and deletes the file, and BRDBPSDT04_INSERT later runs the merge routine on brd_db.
 * The checks and the import share the dtexcel and alertPS_Chk fields, so they only work when
 * called in that order on the same controller instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Data.OleDb;
using System.IO;

using WelnoMex.Models;
using WelnoMex.Models.Structure;
using WelnoMex.Areas.Master.Models;
using WelnoMex.Areas.Breeding.Models;

namespace WelnoMex.Areas.Breeding.Controllers
{
    public class BPSController : Controller
    {
        /// <summary>
        /// Master context used for the dropdown lists and for inserting and updating MAS_BRDR_ALL
        /// rows.
        /// </summary>
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();
        /// <summary>
        /// Second context, used for the search view, the STG_BRDR_PS staging table, the upload
        /// transaction and the merge routine.
        /// </summary>
        private FIS_BRD_DBEntities brd_db = new FIS_BRD_DBEntities();
        /// <summary>
        /// Result list shared by Verify, the three checks and the import. ACTION "N" marks a
        /// failure and "Y" marks success. Each check appends to the list rather than replacing it,
        /// so a count of "N" entries over the whole list decides whether processing stops.
        /// </summary>
        private List<MES_UPLOAD> alertPS_Chk = new List<MES_UPLOAD>();
        /// <summary>
        /// Rows of the uploaded sheet. Verify fills it, the three checks read it, and
        /// BRDBPSDT04_UPLOAD clears and refills it. Its column names are the header-row texts,
        /// because the connection strings set HDR=YES.
        /// </summary>
        private DataTable dtexcel = new DataTable();

        /// <summary>
        /// The filters are echoed back through ViewBag so the view can restore them. The view gets
        /// three dropdown sources: sites whose CO_CODE is not "HO", every housing, and MAS_BRDR_ALL
        /// rows of type "PS". The matching rows themselves are fetched later by MASBPSDT01_SELECT.
        /// </summary>
        public ActionResult MASBPSDT01(string searchSiteId, string searchHousingId, string[] searchBreederId, string searchDateOfbirth, string searchImportDate)
        {
            ViewBag.searchSiteId = searchSiteId;
            ViewBag.searchHousingId = searchHousingId;
            ViewBag.searchBreederId = searchBreederId;
            ViewBag.searchDateOfbirth = searchDateOfbirth;
            ViewBag.searchImportDate = searchImportDate;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => s.CO_CODE != "HO").ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_TP == "PS").ToList();

            return View();
        }

        /// <summary>
        /// Builds a parameterised query on V_MAS_BRDR_ALL and returns the rows as JSON. Each active
        /// filter appends a {n} placeholder, and SqlQuery binds each placeholder to the matching
        /// value in sqlParams, so the values are passed as parameters rather than pasted into the
        /// SQL text. Example: site "S1", housing "ALL", breeder empty gives "... AND SITE_ID like
        /// {0}" bound to "%S1%", which matches both S1 and S10.
        /// </summary>
        public ActionResult MASBPSDT01_SELECT(string searchSiteId, string searchHousingId, string searchBreederId, string searchDateOfbirth, string searchImportDate)
        {
            try
            {
                string strsql = "SELECT * FROM V_MAS_BRDR_ALL WHERE BRDR_TP = 'PS' ";
                List<object> sqlParams = new List<object>();

                // An empty value or the literal "ALL" means the filter is not applied.
                if (!string.IsNullOrEmpty(searchSiteId) && searchSiteId != "ALL")
                {
                    // The placeholder number is read before Add, so it always equals the index the
                    // value will get. This keeps placeholders and values aligned for any
                    // combination of filters.
                    strsql += " AND SITE_ID like {" + sqlParams.Count + "}";
                    sqlParams.Add("%" + searchSiteId + "%");
                }
                if (!string.IsNullOrEmpty(searchHousingId) && searchHousingId != "ALL")
                {
                    strsql += " AND HSG_ID like {" + sqlParams.Count + "}";
                    sqlParams.Add("%" + searchHousingId + "%");
                }
                if (!string.IsNullOrEmpty(searchBreederId) && searchBreederId != "ALL")
                {
                    strsql += " AND BRDR_ID like {" + sqlParams.Count + "}";
                    sqlParams.Add("%" + searchBreederId + "%");
                }
                // The date filters compare for equality rather than using LIKE.
                if (!String.IsNullOrEmpty(searchDateOfbirth))
                {
                    strsql += " AND DOB = {" + sqlParams.Count + "}";
                    // The argument is a string, so the yyyy-MM-dd format has no effect and the
                    // text is passed to the parameter as the client sent it.
                    sqlParams.Add(string.Format("{0:yyyy-MM-dd}", searchDateOfbirth));
                }
                if (!String.IsNullOrEmpty(searchImportDate))
                {
                    strsql += " AND DT_RCVD = {" + sqlParams.Count + "}";
                    sqlParams.Add(string.Format("{0:yyyy-MM-dd}", searchImportDate));
                }

                // The query runs when the JSON result enumerates it while the response is written.
                var data = brd_db.V_MAS_BRDR_ALL.SqlQuery(strsql, sqlParams.ToArray());

                return Json(new { MAS_BRDR_ALL = data });

            }
            catch (Exception ex)
            {
                // A bare throw rethrows with the original stack; this catch adds no handling.
                throw;
            }
        }

        /// <summary>
        /// Create form. Sites are limited to CO_CODE "APH". The father and mother dropdowns hold
        /// MAS_BRDR_ALL rows of every type with GND "M" and "F".
        /// </summary>
        public ActionResult MASBPSDT02(string[] searchBreederId)
        {
            ViewBag.searchBreederId = searchBreederId;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => s.CO_CODE == "APH").ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            ViewBag.FTHR_BRDR_ID = mas_db.MAS_BRDR_ALL.Where(s => s.GND == "M").ToList();
            ViewBag.MTHR_BRDR_ID = mas_db.MAS_BRDR_ALL.Where(s => s.GND == "F").ToList();

            return View();
        }

        /// <summary>
        /// Copies the posted fields into a fresh entity, so only the fields listed below come from
        /// the client; other properties keep their defaults. BRDR_TP is always "PS", BRDR_ID_USED
        /// starts equal to BRDR_ID, and CRT_DT comes from the server clock. Any save failure is
        /// rethrown to the caller.
        /// </summary>
        [HttpPost]
        public ActionResult MASBPSDT02_INSERT(MAS_BRDR_ALL MAS_BRDR_ALL)
        {
            try
            {
                MAS_BRDR_ALL MAS_BRDR_ALL2 = new MAS_BRDR_ALL();

                MAS_BRDR_ALL2.SITE_ID_ORIG = MAS_BRDR_ALL.SITE_ID_ORIG;
                MAS_BRDR_ALL2.HSG_ID_ORIG = MAS_BRDR_ALL.HSG_ID_ORIG;
                MAS_BRDR_ALL2.BRDR_ID = MAS_BRDR_ALL.BRDR_ID;
                MAS_BRDR_ALL2.BRDR_ID_USED = MAS_BRDR_ALL.BRDR_ID;

                MAS_BRDR_ALL2.BRDR_TP = "PS";
                MAS_BRDR_ALL2.GNE = MAS_BRDR_ALL.GNE;
                MAS_BRDR_ALL2.GND = MAS_BRDR_ALL.GND;
                MAS_BRDR_ALL2.BLOOD_LVL = MAS_BRDR_ALL.BLOOD_LVL;
                MAS_BRDR_ALL2.FTHR_BRDR_ID = MAS_BRDR_ALL.FTHR_BRDR_ID;
                MAS_BRDR_ALL2.MTHR_BRDR_ID = MAS_BRDR_ALL.MTHR_BRDR_ID;
                MAS_BRDR_ALL2.DOB = MAS_BRDR_ALL.DOB;
                MAS_BRDR_ALL2.BRST_LEFT = MAS_BRDR_ALL.BRST_LEFT;
                MAS_BRDR_ALL2.BRST_RGHT = MAS_BRDR_ALL.BRST_RGHT;
                MAS_BRDR_ALL2.DT_RCVD = MAS_BRDR_ALL.DT_RCVD;
                MAS_BRDR_ALL2.DT_USED = MAS_BRDR_ALL.DT_USED;
                MAS_BRDR_ALL2.WGHT_RCVD = MAS_BRDR_ALL.WGHT_RCVD;
                MAS_BRDR_ALL2.REM = MAS_BRDR_ALL.REM;
                MAS_BRDR_ALL2.ST = MAS_BRDR_ALL.ST;
                MAS_BRDR_ALL2.VACCINE = MAS_BRDR_ALL.VACCINE;
                MAS_BRDR_ALL2.CRT_DT = DateTime.Now; ;

                // Marking the new entity Added attaches it to mas_db, so SaveChanges issues the
                // INSERT. The saved entity is then returned as JSON.
                mas_db.Entry(MAS_BRDR_ALL2).State = System.Data.Entity.EntityState.Added;
                mas_db.SaveChanges();

                return Json(MAS_BRDR_ALL2);

            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Edit form. It loads the same dropdown sources as the create form plus all "PS" rows, and
        /// passes the row with the given key as the model.
        /// </summary>
        public ActionResult MASBPSDT03(int BRDR_ALL_SK, string[] searchBreederId)
        {
            ViewBag.searchBreederId = searchBreederId;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.Where(s => s.CO_CODE == "APH").ToList();
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();
            ViewBag.MAS_BRDR_ALL = mas_db.MAS_BRDR_ALL.Where(s => s.BRDR_TP == "PS").ToList();
            ViewBag.FTHR_BRDR_ID = mas_db.MAS_BRDR_ALL.Where(s => s.GND == "M").ToList();
            ViewBag.MTHR_BRDR_ID = mas_db.MAS_BRDR_ALL.Where(s => s.GND == "F").ToList();

            string sqlstr = "SELECT * FROM MAS_BRDR_ALL";
            // The raw query returns every MAS_BRDR_ALL row and the key filter runs in memory. When
            // no row has that key, the model passed to the view is null.
            var data = mas_db.MAS_BRDR_ALL.SqlQuery(sqlstr).Where(d => d.BRDR_ALL_SK == BRDR_ALL_SK).FirstOrDefault();

            return View(data);
        }

        /// <summary>
        /// Overwrites the stored row with the posted values and stamps UDT_DT. BRDR_TP,
        /// BRDR_ID_USED and CRT_DT are not assigned, so they keep their stored values.
        /// </summary>
        [HttpPost]
        public ActionResult MASBPSDT03_UPDATE(MAS_BRDR_ALL MAS_BRDR_ALL)
        {
            try
            {
                MAS_BRDR_ALL MAS_BRDR_ALL2;

                // If no row has the posted key this yields null, and the next line throws a
                // NullReferenceException that the catch rethrows.
                MAS_BRDR_ALL2 = mas_db.MAS_BRDR_ALL.Where(d => d.BRDR_ALL_SK == MAS_BRDR_ALL.BRDR_ALL_SK).FirstOrDefault();
                MAS_BRDR_ALL2.SITE_ID_ORIG = MAS_BRDR_ALL.SITE_ID_ORIG;
                MAS_BRDR_ALL2.HSG_ID_ORIG = MAS_BRDR_ALL.HSG_ID_ORIG;
                MAS_BRDR_ALL2.BRDR_ID = MAS_BRDR_ALL.BRDR_ID;
                MAS_BRDR_ALL2.GNE = MAS_BRDR_ALL.GNE;
                MAS_BRDR_ALL2.GND = MAS_BRDR_ALL.GND;
                MAS_BRDR_ALL2.BLOOD_LVL = MAS_BRDR_ALL.BLOOD_LVL;
                MAS_BRDR_ALL2.FTHR_BRDR_ID = MAS_BRDR_ALL.FTHR_BRDR_ID;
                MAS_BRDR_ALL2.MTHR_BRDR_ID = MAS_BRDR_ALL.MTHR_BRDR_ID;
                MAS_BRDR_ALL2.DOB = MAS_BRDR_ALL.DOB;
                MAS_BRDR_ALL2.BRST_LEFT = MAS_BRDR_ALL.BRST_LEFT;
                MAS_BRDR_ALL2.BRST_RGHT = MAS_BRDR_ALL.BRST_RGHT;
                MAS_BRDR_ALL2.DT_RCVD = MAS_BRDR_ALL.DT_RCVD;
                MAS_BRDR_ALL2.DT_USED = MAS_BRDR_ALL.DT_USED;
                MAS_BRDR_ALL2.WGHT_RCVD = MAS_BRDR_ALL.WGHT_RCVD;
                MAS_BRDR_ALL2.REM = MAS_BRDR_ALL.REM;
                MAS_BRDR_ALL2.ST = MAS_BRDR_ALL.ST;
                MAS_BRDR_ALL2.VACCINE = MAS_BRDR_ALL.VACCINE;
                MAS_BRDR_ALL2.UDT_DT = DateTime.Now;

                // The entity is already tracked from the query above. Setting Modified marks every
                // property as changed, so the UPDATE writes all columns.
                mas_db.Entry(MAS_BRDR_ALL2).State = System.Data.Entity.EntityState.Modified;
                mas_db.SaveChanges();

                return Json(MAS_BRDR_ALL2);

            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Upload page. It echoes the filters and supplies every site, with no CO_CODE filter.
        /// </summary>
        public ActionResult BRDBPSDT04(string[] searchBreederId, string searchDateOfbirth)
        {
            ViewBag.searchBreederId = searchBreederId;
            ViewBag.searchDateOfbirth = searchDateOfbirth;

            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();

            return View();
        }
        /// <summary>
        /// Streams a file from the AttachFile folder as an Excel attachment. It answers 404 when
        /// the name resolves outside that folder or to the folder itself.
        /// </summary>
        [HttpGet]
        public void DownloadAttachFile(string FileNM)
        {
            string filePath = ResolveAttachPath(FileNM);
            HttpResponse Response = System.Web.HttpContext.Current.Response;
            // ResolveAttachPath returns null for a rejected name, so nothing is read from disk in
            // that case.
            if (filePath == null)
            {
                Response.StatusCode = 404;
                Response.End();
                return;
            }
            Response.ClearContent();

            // clear all content output from the buffer stream 
            Response.Clear();
            // The content type is the Excel one whatever the file's extension.
            Response.ContentType = "application/vnd.ms-excel";

            // add a new HTTP header with the attachment file name
            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileNM);
            // transfer the byte stream output to the client 
            Response.TransmitFile(filePath);

            // stop the response 
            Response.Flush();
            // The buffered output is flushed first, then End finishes the request so nothing else
            // is appended to the file stream.
            Response.End();
        }

        /// <summary>
        /// Maps a name to a full path inside the AttachFile folder, or returns null. Example:
        /// "a.xlsx" gives the folder path plus "a.xlsx"; "..\web.config" normalises to a path
        /// outside the folder and gives null; a null or empty name resolves to the folder itself
        /// and also gives null.
        /// </summary>
        private string ResolveAttachPath(string fileName)
        {
            string baseDir = Path.GetFullPath(Server.MapPath("~/Areas/Breeding/AttachFile/"));
            // The trailing separator makes the prefix test exact. Without it, a sibling folder
            // such as "AttachFile2" would also start with the base path.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            // When fileName is already an absolute path, Path.Combine returns it unchanged. That
            // is how Verify and UPLOAD can pass the full path saved by Check_Upload and still have
            // it checked against the folder.
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName ?? string.Empty));
            // The prefix test ignores case. The length test rejects a result equal to the folder
            // itself.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || fullPath.Length == baseDir.Length)
            {
                return null;
            }
            return fullPath;
        }

        /// <summary>
        /// Accepts a file only when its name ends in "xls" or "xlsx". The test is case-sensitive,
        /// so "data.XLSX" gets the warning entry. An accepted file is saved and passed to Verify,
        /// and the resulting list is returned as JSON.
        /// </summary>
        [HttpPost]

        public ActionResult BRDBPSDT04_Check_Upload(HttpPostedFileBase excelfile)
        {
            if (excelfile.FileName.EndsWith("xls") || excelfile.FileName.EndsWith("xlsx"))
            {
                // A new GUID plus the original extension names the stored copy, so two uploads
                // with the same file name get separate files. The original name is still passed on
                // to choose the OLE DB provider.
                string path = Server.MapPath("~/Areas/Breeding/AttachFile/" + Guid.NewGuid() + Path.GetExtension(excelfile.FileName));
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                excelfile.SaveAs(path);
                //Read data from excel file

                string user_id = "999";
                List<MES_UPLOAD> data = new List<MES_UPLOAD>();

                // Verify runs the checks and, when they pass, the import. Its list is the whole
                // response.
                data = BRDBPSDT04_Verify(path, excelfile.FileName, user_id);
                var dataModel = data.ToList();

                ViewBag.FileName = excelfile.FileName;
                return new JsonResult { Data = dataModel, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            }
            else
            {
                // A single "N" entry in the same shape as the other messages, so the client
                // handles this rejection like any other failure.
                List<MES_UPLOAD> data = new List<MES_UPLOAD>();
                data.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "N",
                    REMARK = "Warning! Please select .xls, .xlsx file !",
                });
                var dataModel = data.ToList();

                return new JsonResult { Data = dataModel, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            }
        }

        /// <summary>
        /// Reads the saved sheet and validates it. It returns the first error list it hits, or the
        /// list produced by BRDBPSDT04_UPLOAD when all checks pass. On every early return after the
        /// connection is opened, the connection is closed and the saved file is deleted.
        /// </summary>
        public List<MES_UPLOAD> BRDBPSDT04_Verify(string path, string filesNM, string user_id)
        {
            // Only a file of the upload folder is read and deleted.
            path = ResolveAttachPath(path);
            if (path == null)
            {
                throw new HttpException(404, "Not Found");
            }
            // The extension comes from the original file name and must be exactly ".xlsx" or
            // ".xls".
            string extension = System.IO.Path.GetExtension(filesNM);
            if (extension == ".xlsx" || extension == ".xls")
            {
                //Create connection string
                string conString;
                // ".xlsx" uses the ACE 12.0 provider and ".xls" uses Jet 4.0. HDR=YES makes the
                // first sheet row supply the column names that the checks index by.
                if (extension == ".xlsx")
                {
                    conString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + (path) + ";Extended Properties = 'Excel 12.0;Imex=2;HDR=YES'";
                }
                else
                {
                    conString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + (path) + ";Extended Properties = 'Excel 8.0;Imex=2;HDR =YES'";
                }

                string sheetName = null;
                DataTable dtTablesList = null;

                OleDbConnection con = null;
                con = new OleDbConnection(conString);
                try
                {
                    // If the provider cannot open the file, the saved copy is deleted and a single
                    // error entry is returned.
                    con.Open();
                }
                catch (Exception ex)
                {
                    System.IO.File.Delete(path);
                    alertPS_Chk.Add(new MES_UPLOAD
                    {
                        BRDR_NO = "1",
                        BRDR_ID = "-",
                        REV_DATE = null,
                        ACTION = "N",
                        REMARK = "Error! Can not read data! Please check your data type or change your file.",
                    });
                    return alertPS_Chk;
                }

                // The "Tables" schema lists the workbook's sheets. Whichever entry the provider
                // lists first is used, whatever its name.
                dtTablesList = con.GetSchema("Tables");
                if (dtTablesList.Rows.Count > 0)
                {
                    //Get the First Sheet Name
                    sheetName = dtTablesList.Rows[0]["TABLE_NAME"].ToString();
                }
                dtTablesList.Clear();
                dtTablesList.Dispose();

                // A workbook with no listed sheet yields an empty name and stops here.
                if (String.IsNullOrEmpty(sheetName))
                {
                    con.Close();
                    System.IO.File.Delete(path);

                    alertPS_Chk.Add(new MES_UPLOAD
                    {
                        BRDR_NO = "1",
                        BRDR_ID = "-",
                        REV_DATE = null,
                        ACTION = "N",
                        REMARK = "Error! PS Sheet is missing.",
                    });
                    return alertPS_Chk;
                }

                //Query Excel File 
                try
                {
                    // The sheet name is wrapped in brackets because provider sheet names can
                    // contain characters, such as "$", that are not valid bare identifiers.
                    string query = "SELECT  * FROM [" + sheetName + "]";
                    OleDbDataAdapter adapter = new OleDbDataAdapter(query, con);
                    dtexcel.Locale = System.Globalization.CultureInfo.CurrentCulture;
                    // Fill appends to dtexcel. It is empty on this first load because a controller
                    // instance starts with a new table.
                    adapter.Fill(dtexcel);
                }
                catch (Exception ex)
                {
                    con.Close();
                    System.IO.File.Delete(path);
                    alertPS_Chk.Add(new MES_UPLOAD
                    {
                        BRDR_NO = "1",
                        BRDR_ID = "-",
                        REV_DATE = null,
                        ACTION = "N",
                        REMARK = "Error! Please change your file or change to .xlsx file.",
                    });
                    return alertPS_Chk;
                }

                //Convert Datatable To Integer & Store in Integer Variable
                int intexcelcount = dtexcel.Rows.Count;
                // A sheet with only a header row, or with no rows, stops here.
                if (intexcelcount == 0)
                {
                    con.Close();
                    System.IO.File.Delete(path);
                    alertPS_Chk.Add(new MES_UPLOAD
                    {
                        BRDR_NO = "1",
                        BRDR_ID = "-",
                        REV_DATE = null,
                        ACTION = "N",
                        REMARK = "Error! Can not read data! Please change your file.",
                    });
                    return alertPS_Chk;
                }
                else
                {

                    //Mave sure all cell must not to be null.
                    try
                    {

                        // The checks run in sequence: empty cells, then lengths, then duplicates.
                        // Each returns early as soon as the shared list holds an "N" entry, so
                        // later checks run only on a sheet that passed the earlier ones.
                        if (CheckPSNull() == true)
                        {
                            int result_Chk = alertPS_Chk.Where(a => a.ACTION == "N").Count();
                            if (result_Chk > 0)
                            {
                                con.Close();
                                System.IO.File.Delete(path);
                                return alertPS_Chk;
                            }
                        }

                        // This only runs after CheckPSNull added nothing, so every row here has
                        // all fourteen checked cells filled.
                        if (CheckPSLength() == true)
                        {
                            int result_Chk = alertPS_Chk.Where(a => a.ACTION == "N").Count();
                            if (result_Chk > 0)
                            {
                                con.Close();
                                System.IO.File.Delete(path);
                                return alertPS_Chk;
                            }
                        }

                        // Duplicates are looked for only after the lengths have passed.
                        if (CheckDupPS() == true)
                        {
                            int result_Chk = alertPS_Chk.Where(a => a.ACTION == "N").Count();
                            if (result_Chk > 0)
                            {
                                con.Close();
                                System.IO.File.Delete(path);
                                return alertPS_Chk;
                            }
                        }

                        //More check and Call Save
                        if (alertPS_Chk != null)
                        {
                            // A final count over the whole list before importing.
                            int result_Chk = alertPS_Chk.Where(a => a.ACTION == "N").Count();
                            if (result_Chk > 0)
                            {
                                con.Close();
                                System.IO.File.Delete(path);
                                return alertPS_Chk;
                            }

                        }

                        // The Excel connection is closed before UPLOAD opens its own. The saved
                        // file stays on disk, and UPLOAD deletes it.
                        con.Close();

                        // UPLOAD clears this same list before using it, so the returned list holds
                        // only the import's outcome.
                        alertPS_Chk = BRDBPSDT04_UPLOAD(filesNM, path);
                        return alertPS_Chk;

                    }
                    catch (Exception ex)
                    {
                        // Conversion errors thrown inside the checks land here. Examples are a
                        // date cell with text that is not a date, or a non-numeric value in a
                        // column converted with Convert.ToInt32. The user gets one generic entry.
                        con.Close();
                        alertPS_Chk.Add(new MES_UPLOAD
                        {
                            BRDR_NO = "1",
                            BRDR_ID = "-",
                            REV_DATE = null,
                            ACTION = "N",
                            REMARK = "Error! Please check Excel file.",
                        });
                        return alertPS_Chk;

                    }
                }
            }
            else
            {
                // Reached when the original name ends in "xls" or "xlsx" without the dot, or with
                // different letter case.
                alertPS_Chk.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "N",
                    REMARK = "Warning! Please selece .xls, .xlsx file !",
                });
                return alertPS_Chk;
            }
        }

        /// <summary>
        /// Flags rows with an empty value in any of the fourteen required columns. A blank cell
        /// comes back as DBNull, whose ToString is empty, so it counts as empty.
        /// </summary>
        public bool CheckPSNull()
        {

            // The flagged rows are grouped by all fourteen trimmed values, so identical rows
            // produce one alert. Example: two wholly blank rows form one group and give a single
            // entry whose BRDR_NO is "".
            var chkNull = dtexcel.AsEnumerable()
                            .Where(row => string.IsNullOrEmpty(row["ลำดับ"].ToString()) ||
                                          string.IsNullOrEmpty(row["พันธุ์"].ToString()) ||
                                          string.IsNullOrEmpty(row["เบอร์หู"].ToString()) ||
                                          string.IsNullOrEmpty(row["ระดับเลือด"].ToString()) ||
                                          string.IsNullOrEmpty(row["เบอร์พ่อ"].ToString()) ||
                                          string.IsNullOrEmpty(row["เบอร์แม่"].ToString()) ||
                                          string.IsNullOrEmpty(row["วันเกิด"].ToString()) ||
                                          string.IsNullOrEmpty(row["เต้านม L"].ToString()) ||
                                          string.IsNullOrEmpty(row["เต้านม R"].ToString()) ||
                                          string.IsNullOrEmpty(row["โปรแกรมวัคซีน"].ToString()) ||
                                          string.IsNullOrEmpty(row["รหัสฟาร์มต้นทาง"].ToString()) ||
                                          string.IsNullOrEmpty(row["เล้ารุ่นพันธุ์"].ToString()) ||
                                          string.IsNullOrEmpty(row["วันที่บันทึก"].ToString()) ||
                                          string.IsNullOrEmpty(row["รหัสฟาร์มปลายทาง"].ToString()))
                            .Select(row => new
                            {
                                BRDR_PS_NO = row["ลำดับ"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                GENE = row["พันธุ์"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                BRDR_ID = row["เบอร์หู"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                BLOOD_LVL = row["ระดับเลือด"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                FTHR_BRDR_ID = row["เบอร์พ่อ"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                MTHR_BRDR_ID = row["เบอร์แม่"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                DOB = row["วันเกิด"].ToString(),
                                BRST_LEFT = row["เต้านม L"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                BRST_RGHT = row["เต้านม R"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                VACCINE = row["โปรแกรมวัคซีน"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                SITE_ID = row["รหัสฟาร์มต้นทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                HSG_ID = row["เล้ารุ่นพันธุ์"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                CRT_DT = row["วันที่บันทึก"].ToString(),
                                DEST_SITE_ID = row["รหัสฟาร์มปลายทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                            })
                            .GroupBy(a => new
                            {
                                BRDR_PS_NO = a.BRDR_PS_NO,
                                GENE = a.GENE,
                                BRDR_ID = a.BRDR_ID,
                                BLOOD_LVL = a.BLOOD_LVL,
                                FTHR_BRDR_ID = a.FTHR_BRDR_ID,
                                MTHR_BRDR_ID = a.MTHR_BRDR_ID,
                                DOB = a.DOB,
                                BRST_LEFT = a.BRST_LEFT,
                                BRST_RGHT = a.BRST_RGHT,
                                VACCINE = a.VACCINE,
                                SITE_ID = a.SITE_ID,
                                HSG_ID = a.HSG_ID,
                                CRT_DT = a.CRT_DT,
                                DEST_SITE_ID = a.DEST_SITE_ID,
                            })
                            .ToList();

            // ToList never returns null, so this branch reports true. Verify decides whether to
            // stop by counting "N" entries instead.
            if (chkNull != null)
            {
                foreach (var g in chkNull)
                {
                    alertPS_Chk.Add(new MES_UPLOAD
                    {
                        BRDR_NO = g.Select(a => a.BRDR_PS_NO).FirstOrDefault(),
                        BRDR_ID = g.Select(a => a.BRDR_ID).FirstOrDefault(),
                        REV_DATE = null,
                        ACTION = "N",
                        REMARK = "เบอร์หู. and/or other columns must not be empty in excel file.",
                    });
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies a maximum length to nine text columns and adds one alert per BRDR_ID per rule.
        /// Each of the nine strings records the IDs already reported for one rule.
        /// </summary>
        public bool CheckPSLength()
        {
            string BRDR_ID_Chk = "";
            string BRDR_ID_Chk2 = "";
            string BRDR_ID_Chk3 = "";
            string BRDR_ID_Chk4 = "";
            string BRDR_ID_Chk5 = "";
            string BRDR_ID_Chk6 = "";
            string BRDR_ID_Chk7 = "";
            string BRDR_ID_Chk8 = "";
            string BRDR_ID_Chk9 = "";

            // Only rows with all fourteen columns filled are converted. The count and date columns
            // go through Convert, which throws on bad text; that exception is handled in Verify.
            // Grouping by every field and taking the first row of each group means identical rows
            // are checked once.
            var chk_LengthBRDRID = dtexcel.AsEnumerable()
                                             .Where(row => !string.IsNullOrEmpty(row["ลำดับ"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["พันธุ์"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เบอร์หู"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["ระดับเลือด"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เบอร์พ่อ"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เบอร์แม่"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["วันเกิด"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เต้านม L"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เต้านม R"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["โปรแกรมวัคซีน"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["รหัสฟาร์มต้นทาง"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["เล้ารุ่นพันธุ์"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty(row["วันที่บันทึก"].ToString()))
                                             .Where(row => !string.IsNullOrEmpty( row["รหัสฟาร์มปลายทาง"].ToString()))
                                              .Select(row => new STG_BRDR_PS()
                                              {
                                                  BRDR_PS_NO = Convert.ToInt32(row["ลำดับ"]),
                                                  GENE = row["พันธุ์"].ToString().Replace("\n", string.Empty).Trim(' '),
                                                  BRDR_ID = row["เบอร์หู"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                                  BLOOD_LVL = row["ระดับเลือด"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                                  FTHR_BRDR_ID = row["เบอร์พ่อ"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                                  MTHR_BRDR_ID = row["เบอร์แม่"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                                  DOB = Convert.ToDateTime(row["วันเกิด"].ToString()),
                                                  BRST_LEFT = Convert.ToInt32(row["เต้านม L"]),
                                                  BRST_RGHT = Convert.ToInt32(row["เต้านม R"]),
                                                  VACCINE = row["โปรแกรมวัคซีน"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                                  SITE_ID = row["รหัสฟาร์มต้นทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                                  HSG_ID = row["เล้ารุ่นพันธุ์"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                                  CRT_DT = Convert.ToDateTime(row["วันที่บันทึก"]),
                                                  DEST_SITE_ID = row["รหัสฟาร์มปลายทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                              })
                                              .GroupBy(a => new
                                              {
                                                  BRDR_PS_NO = a.BRDR_PS_NO,
                                                  GENE = a.GENE,
                                                  BRDR_ID = a.BRDR_ID,
                                                  BLOOD_LVL = a.BLOOD_LVL,
                                                  FTHR_BRDR_ID = a.FTHR_BRDR_ID,
                                                  MTHR_BRDR_ID = a.MTHR_BRDR_ID,
                                                  DOB = a.DOB,
                                                  BRST_LEFT = a.BRST_LEFT,
                                                  BRST_RGHT = a.BRST_RGHT,
                                                  VACCINE = a.VACCINE,
                                                  SITE_ID = a.SITE_ID,
                                                  HSG_ID = a.HSG_ID,
                                                  CRT_DT = a.CRT_DT,
                                                  DEST_SITE_ID = a.DEST_SITE_ID,
                                              })
                                             .Select(grp => grp.First())
                                             .ToList();

            if (chk_LengthBRDRID != null)
            {


                foreach (var g in chk_LengthBRDRID)
                {
                    // Limits are 15 for GENE, BLOOD_LVL and HSG_ID; 10 for FTHR_BRDR_ID and
                    // MTHR_BRDR_ID; 100 for VACCINE; and 5 for BRDR_ID, SITE_ID and DEST_SITE_ID.
                    // BRDR_ID is measured after removing tabs and then spaces from both ends, so
                    // "\t A12 " counts as length 3.
                    if (g.GENE.Length > 15)
                    {
                        // A BRDR_ID whose text already appears in this rule's string gets no
                        // further message for the same rule.
                        if (!BRDR_ID_Chk.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "พันธุ์. must be less than or equal to 15 of length.",
                            });
                        }
                    }
                    // Example: BRDR_ID "A12345" has length 6, which exceeds 5, so it gets this
                    // alert.
                    if (g.BRDR_ID.Length > 5)
                    {
                        if (!BRDR_ID_Chk2.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk2 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "เบอร์หู. must be less than or equal to 5 of length.",
                            });
                        }
                    }
                    if (g.BLOOD_LVL.Length > 15)
                    {
                        if (!BRDR_ID_Chk3.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk3 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "ระดับเลือด. must be less than or equal to 15 of length.",
                            });
                        }
                    }
                    if (g.FTHR_BRDR_ID.Length > 10)
                    {
                        if (!BRDR_ID_Chk4.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk4 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "เบอร์พ่อ. must be less than or equal to 10 of length.",
                            });
                        }
                    }
                    if (g.MTHR_BRDR_ID.Length > 10)
                    {
                        if (!BRDR_ID_Chk5.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk5 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "เบอร์แม่. must be less than or equal to 10 of length.",
                            });
                        }
                    }
                    if (g.VACCINE.Length > 100)
                    {
                        if (!BRDR_ID_Chk6.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk6 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "โปรแกรมวัคซีน. must be less than or equal to 100 of length.",
                            });
                        }
                    }
                    if (g.SITE_ID.Length > 5)
                    {
                        if (!BRDR_ID_Chk7.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk7 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "รหัสฟาร์มต้นทาง. must be less than or equal to 5 of length.",
                            });
                        }
                    }
                    if (g.HSG_ID.Length > 15)
                    {
                        if (!BRDR_ID_Chk8.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk8 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "เล้ารุ่นพันธุ์. must be less than or equal to 15 of length.",
                            });
                        }
                    }
                    if (g.DEST_SITE_ID.Length > 5)
                    {
                        if (!BRDR_ID_Chk9.Contains(g.BRDR_ID))
                        {
                            BRDR_ID_Chk9 += g.BRDR_ID + " ";
                            alertPS_Chk.Add(new MES_UPLOAD
                            {
                                BRDR_NO = g.BRDR_PS_NO + "" ?? "",
                                BRDR_ID = g.BRDR_ID,
                                REV_DATE = null,
                                ACTION = "N",
                                REMARK = "รหัสฟาร์มปลายทาง. must be less than or equal to 5 of length.",
                            });
                        }
                    }
                }
                // Returns true when the shared list holds any "N" entry, including entries added
                // by earlier checks.
                int result_Chk = alertPS_Chk.Where(a => a.ACTION == "N").Count();
                if (result_Chk > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            else
            {
                return true;

            }
        }

        /// <summary>
        /// Reports any BRDR_ID that appears on more than one row with the same birth date. The same
        /// ID with different birth dates is not reported here.
        /// </summary>
        public bool CheckDupPS()
        {
            // The birth date is parsed with the current culture, so two rows holding the same date
            // in different text forms fall into the same group. Text that cannot be parsed throws,
            // and Verify handles the exception.
            var chk_DupBRDR_ID = dtexcel.AsEnumerable()
                                    .Where(row => !string.IsNullOrEmpty(row["เบอร์หู"].ToString()))
                                    .Where(row => !string.IsNullOrEmpty(row["วันเกิด"].ToString()))
                                    .Select(row => new
                                    {
                                        BRDR_ID = row["เบอร์หู"].ToString().Replace("\n", string.Empty).Trim('\t').Trim(' '),
                                        DOB = Convert.ToDateTime(row["วันเกิด"].ToString()),
                                    })
                                      .GroupBy(a => new
                                      {
                                          BRDR_ID = a.BRDR_ID,
                                          DOB = a.DOB,
                                      })
                                      .Where(g => g.Count() > 1)
                                      .ToList();

            if (chk_DupBRDR_ID.Count() > 0)
            {
                // IDs are stored between ", " delimiters so the Contains test matches whole IDs.
                // Example: after "A1" is added the string is ", A1, "; testing "1" looks for ", 1,
                // " and does not match.
                string BRDR_ID_Chk = ", ";
                foreach (var g in chk_DupBRDR_ID)
                {
                    if (!BRDR_ID_Chk.Contains(", " + g.Select(a => a.BRDR_ID).FirstOrDefault() + ", "))
                    {
                        BRDR_ID_Chk += g.Select(a => a.BRDR_ID).FirstOrDefault() + ", ";

                        // BRDR_NO is "-" because a duplicate spans several sheet rows.
                        alertPS_Chk.Add(new MES_UPLOAD
                        {
                            BRDR_NO = "-",
                            BRDR_ID = g.Select(a => a.BRDR_ID).FirstOrDefault(),
                            REV_DATE = null,
                            ACTION = "N",
                            REMARK = "เบอร์หู. is duplication in excel file.",
                        });
                    }

                }
                // Returns true whenever at least one duplicate group exists.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the saved file again and writes STG_BRDR_PS inside one transaction on brd_db. On
        /// success it deletes the file and returns a single "Y" entry. On failure it rolls back,
        /// deletes the file and returns a single "N" entry. Verify calls it only after all checks
        /// pass.
        /// </summary>
        [HttpPost]

        public List<MES_UPLOAD> BRDBPSDT04_UPLOAD(string excelfile, string path)
        {
            path = ResolveAttachPath(path);
            if (path == null)
            {
                throw new HttpException(404, "Not Found");
            }
            // Clearing is needed because Fill would otherwise append the sheet rows to those
            // already loaded by Verify and import them twice. Clearing the list leaves only this
            // method's outcome in it.
            dtexcel.Clear();
            alertPS_Chk.Clear();
            //Create connection string
            string extension = System.IO.Path.GetExtension(excelfile);
            string conString;
            // As in Verify, the original name's extension picks the provider. Anything other than
            // ".xlsx" uses Jet.
            if (extension == ".xlsx")
            {
                conString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + (path) + ";Extended Properties = 'Excel 12.0;Imex=2;HDR=YES'";
            }
            else
            {
                conString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + (path) + ";Extended Properties = 'Excel 8.0;Imex=2;HDR =YES'";
            }

            string sheetName = null;
            DataTable dtTablesList = null;

            OleDbConnection con = null;
            con = new OleDbConnection(conString);

            try
            {
                con.Open();
            }
            catch (Exception ex)
            {
                System.IO.File.Delete(path);
                alertPS_Chk.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "N",
                    REMARK = "Error! Can not read data! Please check your data type or change your file.",
                });
                return alertPS_Chk;
            }

            // The same first-listed sheet as in Verify is used.
            dtTablesList = con.GetSchema("Tables");
            if (dtTablesList.Rows.Count > 0)
            {
                //Get The First Sheet Name
                sheetName = dtTablesList.Rows[0]["TABLE_NAME"].ToString();
            }
            dtTablesList.Clear();
            dtTablesList.Dispose();

            if (String.IsNullOrEmpty(sheetName))
            {
                con.Close();
                System.IO.File.Delete(path);

                alertPS_Chk.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "N",
                    REMARK = "Error! PS Sheet is missing.",
                });
                return alertPS_Chk;
            }

            //Query Excel File 
            string query = "SELECT  * FROM [" + sheetName + "]";
            OleDbDataAdapter adapter = new OleDbDataAdapter(query, con);
            dtexcel.Locale = System.Globalization.CultureInfo.CurrentCulture;
            // Fill runs before the try below and before the transaction starts. When called from
            // Verify, an exception here reaches Verify's generic handler.
            adapter.Fill(dtexcel);

            //Start Transection
            var trans = brd_db.Database.BeginTransaction();

            //Declare Entities
            STG_BRDR_PS BRDR_PS = new STG_BRDR_PS();

            // Every SaveChanges below runs inside the transaction, and the catch rolls all of them
            // back on any exception. Rows are kept when at least one checked column is filled.
            // They are then grouped by the BRDR_ID and birth-date text, and the first row of each
            // group supplies its values.
            try
            {
                //DataTable Bind
                var dr = dtexcel.AsEnumerable()
                                .Where(row => !string.IsNullOrEmpty(row["ลำดับ"].ToString()) ||
                                          !string.IsNullOrEmpty(row["พันธุ์"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เบอร์หู"].ToString()) ||
                                          !string.IsNullOrEmpty(row["ระดับเลือด"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เบอร์พ่อ"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เบอร์แม่"].ToString()) ||
                                          !string.IsNullOrEmpty(row["วันเกิด"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เต้านม L"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เต้านม R"].ToString()) ||
                                          !string.IsNullOrEmpty(row["โปรแกรมวัคซีน"].ToString()) ||
                                          !string.IsNullOrEmpty(row["รหัสฟาร์มต้นทาง"].ToString()) ||
                                          !string.IsNullOrEmpty(row["เล้ารุ่นพันธุ์"].ToString()) ||
                                          !string.IsNullOrEmpty(row["วันที่บันทึก"].ToString()) ||
                                          !string.IsNullOrEmpty(row["รหัสฟาร์มปลายทาง"].ToString()))
                                .Select(row => new
                                {
                                    BRDR_NO = row["ลำดับ"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    GENE = row["พันธุ์"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    BRDR_ID = row["เบอร์หู"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    BLOOD_LVL = row["ระดับเลือด"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    FTHR_BRDR_ID = row["เบอร์พ่อ"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    MTHR_BRDR_ID = row["เบอร์แม่"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    DOB = row["วันเกิด"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    BRST_LEFT = row["เต้านม L"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    BRST_RGHT = row["เต้านม R"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    ST = row["สถานะ"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    VACCINE = row["โปรแกรมวัคซีน"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    SITE_ID = row["รหัสฟาร์มต้นทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    HSG_ID = row["เล้ารุ่นพันธุ์"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                    CRT_DT = row["วันที่บันทึก"].ToString(),
                                    DEST_SITE_ID = row["รหัสฟาร์มปลายทาง"].ToString().Replace("\n", string.Empty).TrimEnd(' '),
                                })
                            .GroupBy(a => new
                            {
                                BRDR_ID = a.BRDR_ID,
                                DOB = a.DOB,
                            })
                            .ToList();

                //Close Excel Connection
                con.Close();

                //Save data to database.
                if (dr != null)
                {
                    string BRDR_ID = "";

                    // Each (BRDR_ID, birth-date text) group is saved separately with its own
                    // SaveChanges. All of them stay uncommitted until the commit below.
                    foreach (var g in dr)
                    {
                        // The existing staging row is looked up by BRDR_ID alone. A later group
                        // with the same ID but a different birth date finds the row written by an
                        // earlier group and overwrites it.
                        BRDR_ID = g.Select(a => a.BRDR_ID).FirstOrDefault();

                        //Update if not null
                        var dbrecord = brd_db.STG_BRDR_PS.Where(a => a.BRDR_ID == BRDR_ID).FirstOrDefault();
                        if (dbrecord != null)
                        {
                            // Every imported column replaces the stored value. The sheet's row
                            // number is not stored.
                            dbrecord.GENE = g.Select(a => a.GENE).FirstOrDefault();
                            dbrecord.BRDR_ID = g.Select(a => a.BRDR_ID).FirstOrDefault();
                            dbrecord.BLOOD_LVL = g.Select(a => a.BLOOD_LVL).FirstOrDefault();
                            dbrecord.FTHR_BRDR_ID = g.Select(a => a.FTHR_BRDR_ID).FirstOrDefault();
                            dbrecord.MTHR_BRDR_ID = g.Select(a => a.MTHR_BRDR_ID).FirstOrDefault();
                            // Conversion failures here fall through to the catch and roll back
                            // every save so far.
                            dbrecord.DOB = Convert.ToDateTime(g.Select(a => a.DOB).FirstOrDefault());
                            dbrecord.BRST_LEFT = Convert.ToInt32(g.Select(a => a.BRST_LEFT).FirstOrDefault());
                            dbrecord.BRST_RGHT = Convert.ToInt32(g.Select(a => a.BRST_RGHT).FirstOrDefault());
                            // This column is read only by the import; the checks never look at it.
                            // A sheet without that header throws here and ends in rollback with
                            // "Error While Saving.".
                            dbrecord.ST = g.Select(a => a.ST).FirstOrDefault();
                            dbrecord.VACCINE = g.Select(a => a.VACCINE).FirstOrDefault();
                            dbrecord.SITE_ID = g.Select(a => a.SITE_ID).FirstOrDefault();
                            dbrecord.HSG_ID = g.Select(a => a.HSG_ID).FirstOrDefault();
                            dbrecord.CRT_DT = Convert.ToDateTime(g.Select(a => a.CRT_DT).FirstOrDefault());
                            dbrecord.DEST_SITE_ID = g.Select(a => a.DEST_SITE_ID).FirstOrDefault();

                            // Setting Modified makes the UPDATE write every column of the tracked
                            // row.
                            brd_db.Entry(dbrecord).State = System.Data.Entity.EntityState.Modified;
                            brd_db.SaveChanges();
                        }
                        else
                        {
                            // A fresh entity is built for each new ID, so a previously added
                            // instance is never reused.
                            BRDR_PS = new STG_BRDR_PS();
                            BRDR_PS.GENE = g.Select(a => a.GENE).FirstOrDefault();
                            BRDR_PS.BRDR_ID = g.Select(a => a.BRDR_ID).FirstOrDefault();
                            BRDR_PS.BLOOD_LVL = g.Select(a => a.BLOOD_LVL).FirstOrDefault();
                            BRDR_PS.FTHR_BRDR_ID = g.Select(a => a.FTHR_BRDR_ID).FirstOrDefault();
                            BRDR_PS.MTHR_BRDR_ID = g.Select(a => a.MTHR_BRDR_ID).FirstOrDefault();
                            BRDR_PS.DOB = Convert.ToDateTime(g.Select(a => a.DOB).FirstOrDefault());
                            BRDR_PS.BRST_LEFT = Convert.ToInt32(g.Select(a => a.BRST_LEFT).FirstOrDefault());
                            BRDR_PS.BRST_RGHT = Convert.ToInt32(g.Select(a => a.BRST_RGHT).FirstOrDefault());
                            BRDR_PS.ST = g.Select(a => a.ST).FirstOrDefault();
                            BRDR_PS.VACCINE = g.Select(a => a.VACCINE).FirstOrDefault();
                            BRDR_PS.SITE_ID = g.Select(a => a.SITE_ID).FirstOrDefault();
                            BRDR_PS.HSG_ID = g.Select(a => a.HSG_ID).FirstOrDefault();
                            BRDR_PS.CRT_DT = Convert.ToDateTime(g.Select(a => a.CRT_DT).FirstOrDefault());
                            BRDR_PS.DEST_SITE_ID = g.Select(a => a.DEST_SITE_ID).FirstOrDefault();
                            
                            // The INSERT is issued immediately but stays within the open
                            // transaction.
                            brd_db.Entry(BRDR_PS).State = System.Data.Entity.EntityState.Added;
                            brd_db.SaveChanges();
                        }
                    }
                }

                //ลบ File เก็บใน Folder ServerPath

                System.IO.File.Delete(path);
                // The uploaded copy is removed before the commit. Commit makes all the staged
                // saves permanent together.
                trans.Commit();

                // A single "Y" entry is the client's signal that the verified data was imported.
                alertPS_Chk.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "Y",
                    REMARK = "Success! Your data has been verified & import.",
                });

                return alertPS_Chk;
            }
            catch (Exception ex)
            {
                // On any failure the connection is closed, the file is deleted, and every save in
                // the transaction is undone before the error entry is returned.
                con.Close();
                System.IO.File.Delete(path);
                trans.Rollback();
                alertPS_Chk.Add(new MES_UPLOAD
                {
                    BRDR_NO = "1",
                    BRDR_ID = "-",
                    REV_DATE = null,
                    ACTION = "N",
                    REMARK = "Error While Saving.",
                });

                return alertPS_Chk;
            }
        }

        /// <summary>
        /// Runs the database routine mapped as MERGE_BRDR_PS_ALL on brd_db. Its work happens in the
        /// database, so this action returns an empty JSON string on success and lets any exception
        /// propagate.
        /// </summary>
        [HttpPost]
        public ActionResult BRDBPSDT04_INSERT()
        {
            try
            { 
                brd_db.MERGE_BRDR_PS_ALL();

                return Json("");

            }
            catch (Exception ex)
            {
                throw;
            }

        }
    }

}
