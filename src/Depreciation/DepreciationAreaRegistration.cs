/*
 * Registers the Depreciation MVC area under the name returned by AreaName and maps its one default
 * route.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Depreciation
{
    public class DepreciationAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Depreciation";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The namespaces filter keeps same-named controllers from other areas from matching; a
            // URL with no action runs Index, and id may be left off.
            context.MapRoute(
                "Depreciation_default",
                "Depreciation/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "WelnoMex.Areas.Depreciation.Controllers" }
            );
        }
    }
}
