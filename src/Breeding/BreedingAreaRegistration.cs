/*
 * Registers the Breeding area and its single route with MVC.
 */
using System.Web.Mvc;

namespace WelnoMex.Areas.Breeding
{
    public class BreedingAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Breeding";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The route gives no default controller, so a bare Breeding URL does not match, while
            // Breeding/Home goes to action Index with no id.
            context.MapRoute(
                "Breeding_default",
                "Breeding/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
