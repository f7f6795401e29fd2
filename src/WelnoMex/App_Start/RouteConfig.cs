using System.Web.Mvc;
using System.Web.Routing;

namespace WelnoMex
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Several areas have a HomeController: the namespace keeps the default route to the main one.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "WelnoMex.Controllers" }
            );
        }
    }
}
