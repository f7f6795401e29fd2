/*
 * Serves the pages and JSON endpoints used to list, search, add and edit rows of MAS_HSG through
 * one Entity Framework context per controller instance. The page actions put the caller's search
 * terms and lookup lists in ViewBag and render views. The _SELECT, _INSERT and _UPDATE actions do
 * the data work and answer with JSON, saving each change at once with a server-clock audit stamp.
 */
using System;

using System.Collections.Generic;

using System.Linq;


using System.Web;

using System.Web.Mvc;

using System.Data.Entity;

using System.Data.SqlClient;

using WelnoMex.Areas.Master.Models;



namespace WelnoMex.Areas.Master.Controllers

{
    // HSGITM房屋基本資料管理HSGITM-A001 房屋基本資料維護(MASHSGDT)

    public class HSGController : Controller

    {

        public object SessionTimeoutAttribute { get; private set; }

        /// <summary>
        /// One context serves every action of a request and is released in Dispose, so entities
        /// read or saved through it stay tracked until then.
        /// </summary>
        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();



        /// <summary>

        /// 目的：(H)查詢房屋資料表

        /// </summary>

        [HttpGet]
        public ActionResult MASHSGDT01(string[] searchHousingid)

        {

            ViewBag.searchHousingid = searchHousingid;
            ViewBag.MAS_HSG = mas_db.MAS_HSG.ToList();


            return View();

        }

        /// <summary>

        /// 目的：(H)選擇查詢房屋資料表

        /// </summary>

        public ActionResult MASHSGDT01_SELECT(string[] searchHousingid)

        {

            try

            {

                // Only the first element is used, and a null or empty array throws before any
                // query runs.
                var housingid = searchHousingid[0];
                // WHERE 1=1 lets the optional filter be appended with AND. For example, housingid
                // "A1" gives "... WHERE 1=1 AND HSG_ID like @housingid" with the value "%A1%",
                // which matches any ID containing A1. An empty value or "ALL" returns every row.
                var searchHousingidSql = "SELECT * FROM MAS_HSG WHERE 1=1";
                var parameters = new List<object>();


                // 構建SQL查詢語句

                if (!string.IsNullOrEmpty(housingid) && housingid != "ALL")
                {
                    searchHousingidSql += @" AND HSG_ID like @housingid";
                    parameters.Add(new SqlParameter("@housingid", "%" + housingid + "%"));
                }


                // 執行SQL查詢

                var MASHSGDT01 = mas_db.MAS_HSG.SqlQuery(searchHousingidSql, parameters.ToArray());

                // SqlQuery is deferred, so the SQL runs when the JSON serializer enumerates data,
                // while the context is still open.
                return Json(new
                {
                    data = MASHSGDT01
                });

            }
            catch (Exception)
            {
                throw;
            }

        }



        /// <summary>

        /// 目的：(H)新增房屋資料表

        /// </summary>

        public ActionResult MASHSGDT02(string[] searchHousingid)
        {

            ViewBag.searchHousingid = searchHousingid;


            return View();

        }



        /// <summary>

        /// 目的：(D)新增房屋資料表

        /// </summary>

        [HttpPost]
        public ActionResult MASHSGDT02_INSERT(MAS_HSG MAS_HSG)

        {

            try

            {

                //宣告一个class實體

                var insertHousesql = new MAS_HSG();

                // HSG_SK is not copied, so the new row gets its key from the entity default or the
                // database rather than from the request.
                insertHousesql.HSG_ID = MAS_HSG.HSG_ID;

                insertHousesql.HSG_CODE = MAS_HSG.HSG_CODE;

                insertHousesql.HSG_DSC = MAS_HSG.HSG_DSC;

                insertHousesql.SITE_ID = MAS_HSG.SITE_ID;

                insertHousesql.HSG_TP_CODE = MAS_HSG.HSG_TP_CODE;

                insertHousesql.HSG_TP_NM = MAS_HSG.HSG_TP_NM;

                insertHousesql.ZON = MAS_HSG.ZON;

                insertHousesql.SEQ = MAS_HSG.SEQ;

                insertHousesql.COST_GRP = MAS_HSG.COST_GRP;

                insertHousesql.COST_GRP_DSC = MAS_HSG.COST_GRP_DSC;

                insertHousesql.CRT_USR_ID = MAS_HSG.CRT_USR_ID;

                // The creation time comes from the server clock, and any CRT_DT that was posted is
                // ignored.
                insertHousesql.CRT_DT = DateTime.Now;



                mas_db.Entry(insertHousesql).State = System.Data.Entity.EntityState.Added;

                mas_db.SaveChanges();

                return Json(insertHousesql);

            }

            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>

        /// 目的：(H)修改房屋資料表

        /// </summary>

        public ActionResult MASHSGDT03(int HSG_SK, string[] searchHousingid)

        {

            ViewBag.searchHousingid = searchHousingid;
            ViewBag.MAS_SITE = mas_db.MAS_SITE.ToList();

            var searchHousingidSql = "SELECT * FROM MAS_HSG";

            // The raw SQL loads every row, and the HSG_SK match is done in memory. If nothing
            // matches, the view gets a null model.
            MAS_HSG housing = mas_db.MAS_HSG.SqlQuery(searchHousingidSql)

                .Where(h => h.HSG_SK == HSG_SK)

                .FirstOrDefault();


            return View(housing);

        }



        /// <summary>

        /// 目的：(D)修改房屋資料表

        /// </summary>

        [HttpPost]
        public ActionResult MASHSGDT03_UPDATE(MAS_HSG MAS_HSG)

        {

            try

            {

                // If no row has the posted HSG_SK, updateHousesql is null and the first assignment
                // below throws.
                MAS_HSG updateHousesql = mas_db.MAS_HSG.Where(h => h.HSG_SK == MAS_HSG.HSG_SK).FirstOrDefault();

                //將傳入的值取代

                updateHousesql.HSG_ID = MAS_HSG.HSG_ID;

                updateHousesql.HSG_CODE = MAS_HSG.HSG_CODE;

                updateHousesql.HSG_DSC = MAS_HSG.HSG_DSC;

                updateHousesql.SITE_ID = MAS_HSG.SITE_ID;

                updateHousesql.HSG_TP_CODE = MAS_HSG.HSG_TP_CODE;

                updateHousesql.HSG_TP_NM = MAS_HSG.HSG_TP_NM;

                updateHousesql.ZON = MAS_HSG.ZON;

                updateHousesql.SEQ = MAS_HSG.SEQ;

                updateHousesql.COST_GRP = MAS_HSG.COST_GRP;

                updateHousesql.COST_GRP_DSC = MAS_HSG.COST_GRP_DSC;


                // CRT_USR_ID and CRT_DT are not touched, so the original creation stamp survives
                // edits.
                updateHousesql.UDT_USR_ID = MAS_HSG.UDT_USR_ID;

                updateHousesql.UDT_DT = DateTime.Now;



                // The entity is already tracked from the query above. Marking it Modified makes
                // SaveChanges write every column, not only those that changed.
                mas_db.Entry(updateHousesql).State = System.Data.Entity.EntityState.Modified;

                mas_db.SaveChanges();

                return Json(updateHousesql);

            }

            catch (Exception)
            {
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mas_db.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
