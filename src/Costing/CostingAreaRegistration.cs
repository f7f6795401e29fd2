/*
 * Registers the Costing area's single route, which sends Costing/{controller}/{action}/{id} to the
 * area's controllers and uses Index when no action is given.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Costing
{
    public class CostingAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Costing";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // No default controller is set, so a URL must name one to match; the namespaces list
            // limits controller lookup to the Costing controllers.
            context.MapRoute(
                "Costing_default",
                "Costing/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "WelnoMex.Areas.Costing.Controllers" }
            );
        }
    }
}
