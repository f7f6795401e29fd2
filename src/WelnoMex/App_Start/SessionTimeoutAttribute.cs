/*
 * Sends requests whose session user id is missing or zero to the logout route; otherwise it loads
 * that user's site ids from MAS_USR into per-request storage before the action runs.
 * SITE_ID_ACCESS reads that storage, so it has a value only after this filter has run in the same
 * request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelnoMex.Models;
using static WelnoMex.App_Start.SessionTimeoutAttribute;

namespace WelnoMex.App_Start
{
    public class SessionTimeoutAttribute : ActionFilterAttribute
    {

        /// <summary>
        /// A private object key cannot collide with the string keys other code puts in
        /// HttpContext.Items.
        /// </summary>
        private static readonly object SiteIdAccessKey = new object();

        public static string[] SITE_ID_ACCESS
        {
            get
            {
                var context = HttpContext.Current;
                // Outside a request, or before the filter has stored a value, this returns null.
                return context == null ? null : context.Items[SiteIdAccessKey] as string[];
            }
            set
            {
                var context = HttpContext.Current;
                if (context != null)
                {
                    context.Items[SiteIdAccessKey] = value;
                }
            }
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Setting Result here means the action does not run, and base.OnActionExecuting is
            // skipped.
            if (HttpContext.Current.Session["user_id"] == null || Convert.ToInt32(HttpContext.Current.Session["user_id"]) == 0)
            {
                filterContext.Result = new RedirectResult("~/Authen/Logout");
            }
            else
            {

                int user_id = Convert.ToInt32(HttpContext.Current.Session["user_id"]);
                // Recomputed on every action, so access changes apply on the next request.
                // MVC shares one filter between requests: each request opens its own context.
                using (var db = new WELNOMEX_DBEntities())
                    SITE_ID_ACCESS = db.MAS_USR.Where(s => s.USR_ID == user_id).Select(s => s.SITE_ID).ToArray();

                base.OnActionExecuting(filterContext);
            }
        }
    }
}
