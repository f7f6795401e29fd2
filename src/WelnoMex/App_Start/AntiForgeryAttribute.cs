using System.Web.Helpers;
using System.Web.Mvc;

namespace WelnoMex.App_Start
{
    /// <summary>
    /// Every POST carries the anti-forgery token that the layout writes: in the form, or (for the pages'
    /// JSON posts) in the RequestVerificationToken header, which welnomex.js sends (nginx drops headers
    /// whose names hold an underscore).
    /// </summary>
    public class AntiForgeryAttribute : FilterAttribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationContext filterContext)
        {
            var request = filterContext.HttpContext.Request;
            if (request.HttpMethod != "POST")
                return;
            var cookie = request.Cookies[AntiForgeryConfig.CookieName];
            AntiForgery.Validate(cookie == null ? null : cookie.Value, request.Headers["RequestVerificationToken"] ?? request.Form["__RequestVerificationToken"]);
        }
    }
}
