using System.Web.Mvc;
using System.Web.Routing;

namespace WelnoMex
{
    /// <summary>
    /// Application start: every area's registration, the anti-forgery check of every POST, then the default route.
    /// </summary>
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            GlobalFilters.Filters.Add(new App_Start.AntiForgeryAttribute());
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
