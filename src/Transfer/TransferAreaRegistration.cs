using System.Web.Mvc;

namespace WelnoMex.Areas.Transfer
{
    /// <summary>
    /// Registers the "Transfer" area's routes; MVC limits controller lookup to this area's namespace,
    /// so the RPTController of the Housing area is not chosen.
    /// </summary>
    public class TransferAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Transfer";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Transfer_default",
                "Transfer/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
