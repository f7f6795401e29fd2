using System.Web.Mvc;
using System.Web.Routing;

namespace WelnoMex
{
    /// <summary>
    /// Application start: every area's registration, then the default route.
    /// </summary>
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
