/*
 * Registers an MVC area whose routes all begin with the Master prefix. The rest of the URL is
 * split into a controller, an action and an optional id, and the action defaults to Index.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Master
{
    public class MasterAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Master";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The namespaces array makes controller lookup for these routes search only the area's
            // Controllers namespace, so a controller with the same name in another namespace does
            // not cause an ambiguous match. For example, Master/Items/Edit/5 gives controller
            // Items, action Edit and id 5, while a bare Master URL does not match because
            // controller has no default.
            context.MapRoute(
                "Master_default",
                "Master/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "WelnoMex.Areas.Master.Controllers" }
            );
        }
    }
}
