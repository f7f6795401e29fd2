using System.Linq;
using System.Web.Mvc;
using WelnoMex.Models;

namespace WelnoMex.Controllers
{
    /// <summary>
    /// Sign-in stand-in: MAS_USR holds no password, so a user signs in with a user id that it holds.
    /// SessionTimeoutAttribute sends a signed-out user to Logout.
    /// </summary>
    public class AuthenController : Controller
    {
        private WELNOMEX_DBEntities db = new WELNOMEX_DBEntities();

        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Login(int? user_id)
        {
            if (user_id != null && db.MAS_USR.Any(s => s.USR_ID == user_id))
            {
                Session["user_id"] = user_id.Value;
                return Redirect("~/");
            }
            ViewBag.Message = "Unknown user id.";
            return View();
        }

        public ActionResult Logout()
        {
            Session.Clear();
            return View("Login");
        }
    }
}
