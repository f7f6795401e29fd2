/*
 * Does the same page-plus-JSON work for item groups in MAS_ITM_GRP. MASITMDT01 and MASITMDT03
 * render views with the full group list and the search terms. The _SELECT action returns a
 * filtered list as JSON. The _INSERT and _UPDATE actions copy posted fields onto an entity, stamp
 * server time and save at once through the controller's single context.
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
    public class ITMController : Controller

    {

        private FIS_MAS_DBEntities mas_db = new FIS_MAS_DBEntities();

        /// <summary>目的：查詢商品</summary>

        /// <returns>傳出(H)、(D)所需資料</returns>

        public ActionResult MASITMDT01(string[] searchItemDesc)

        {
            ViewBag.searchItemDesc = searchItemDesc;
            ViewBag.MAS_ITM_GRP = mas_db.MAS_ITM_GRP.ToList();

            return View();

        }

        /// <summary>目的：選擇查詢商品</summary>
        /// <returns>傳出(D)所需資料</returns>

        public ActionResult MASITMDT01_SELECT(string[] searchItemDesc)

        {

            try

            {

                // Only the first element is used, and a null or empty array throws.
                var itemDesc = searchItemDesc[0];

                var sql = "SELECT * FROM MAS_ITM_GRP WHERE 1=1";

                var parameters = new List<object>();



                //條件有值就疊加，形成語法

                if (!string.IsNullOrEmpty(itemDesc) && itemDesc != "ALL")
                {
                    // For example, itemDesc "box" appends this clause with the value "%box%", a
                    // contains match on the description. An empty value or "ALL" leaves the WHERE
                    // 1=1 query, which returns every group.
                    sql += @" AND ITM_GRP_DESC like @itemDesc";
                    parameters.Add(new SqlParameter("@itemDesc", "%" + itemDesc + "%"));
                }



                // The query is deferred and runs only when the JSON result is serialized.
                var itr = mas_db.MAS_ITM_GRP.SqlQuery(sql, parameters.ToArray());



                return Json(new { data = itr });

            }
            catch (Exception)
            {
                throw;
            }

        }



        /// <summary>目的：新增商品初始頁面</summary>

        /// <returns>傳出(H)、(D)所需資料</returns>

        public ActionResult MASITMDT02(string[] searchItemDesc)

        {
            ViewBag.searchItemDesc = searchItemDesc;

            return View();

        }



        /// <summary>目的：新增商品</summary>

        /// <returns>傳出(D)所需資料</returns>

        [HttpPost]
        public ActionResult MASITMDT02_INSERT(MAS_ITM_GRP MAS_ITM_GRP)

        {

            try

            {

                //宣告一個class實體

                MAS_ITM_GRP add = new MAS_ITM_GRP();

                // ITM_GRP_SK is not copied, and CRT_DT below comes from the server clock rather
                // than the request.
                add.ITM_GRP_CODE = MAS_ITM_GRP.ITM_GRP_CODE;

                add.ITM_GRP_DESC = MAS_ITM_GRP.ITM_GRP_DESC;


                add.CRT_USR_ID = MAS_ITM_GRP.CRT_USR_ID;

                add.CRT_DT = DateTime.Now;

                //指定新增狀態

                mas_db.Entry(add).State = System.Data.Entity.EntityState.Added;

                mas_db.SaveChanges();

                //傳出新增的物件

                return Json(add);

            }

            catch (Exception)
            {
                throw;
            }


        }



        /// <summary>目的：修改商品初始頁面</summary>

        /// <returns>傳出(H)、(D)所需資料</returns> 

        public ActionResult MASITMDT03(int ITM_GRP_SK, string[] searchItemDesc)
        {
            ViewBag.searchItemDesc = searchItemDesc;
            ViewBag.MAS_ITM_GRP = mas_db.MAS_ITM_GRP.ToList();


            var sql = "SELECT * FROM MAS_ITM_GRP";
            // All rows are fetched and matched on ITM_GRP_SK in memory, and no match gives the
            // view a null model.
            MAS_ITM_GRP ITM = mas_db.MAS_ITM_GRP.SqlQuery(sql)

                .Where(i => i.ITM_GRP_SK == ITM_GRP_SK)

                .FirstOrDefault();


            return View(ITM);

        }



        /// <summary>目的：修改商品</summary>
        /// <returns>傳出(D)所需資料</returns>
        [HttpPost]
        public ActionResult MASITMDT03_UPDATE(MAS_ITM_GRP MAS_ITM_GRP)

        {

            try

            {

                // A missing ITM_GRP_SK leaves update null, so the next line throws.
                MAS_ITM_GRP update = mas_db.MAS_ITM_GRP.Where(i => i.ITM_GRP_SK == MAS_ITM_GRP.ITM_GRP_SK).FirstOrDefault();


                update.ITM_GRP_CODE = MAS_ITM_GRP.ITM_GRP_CODE;

                update.ITM_GRP_DESC = MAS_ITM_GRP.ITM_GRP_DESC;

                // Only the update stamp is set, so CRT_USR_ID and CRT_DT keep their stored values.
                update.UDT_USR_ID = MAS_ITM_GRP.UDT_USR_ID;

                update.UDT_DT = DateTime.Now;


                // Marking a tracked entity Modified makes SaveChanges write every column.
                mas_db.Entry(update).State = System.Data.Entity.EntityState.Modified;

                mas_db.SaveChanges();

                return Json(update);

            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs when MVC disposes the controller after the result has executed, so deferred queries
        /// inside a JSON result have already run.
        /// </summary>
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
