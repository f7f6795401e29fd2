/*
 * Sign-in tests: posting a user id to Authen/Login opens a session whose name then shows on the
 * home page until Authen/Logout, which answers with the login form again. Unknown or empty ids get
 * an error message and open no session.
 */
using Xunit;

namespace WelnoMex.Tests
{
    public class AuthenTests
    {
        [Fact]
        public void SignInShowsTheSignedInHomePageAndSignOutEndsTheSession()
        {
            var site = new Site().WithToken();
            Assert.Contains("User 1", site.Post("Authen/Login", ("user_id", "1")));
            Assert.Contains("User 1", site.Get(""));
            Assert.Contains("name=\"user_id\"", site.Get("Authen/Logout"));
            Assert.DoesNotContain("User 1", site.Get(""));
        }

        [Fact]
        public void UnknownOrEmptyUserIdIsRefused()
        {
            var site = new Site().WithToken();
            Assert.Contains("Unknown user id", site.Post("Authen/Login", ("user_id", "999999")));
            Assert.Contains("Unknown user id", site.Post("Authen/Login", ("user_id", "")));
            Assert.DoesNotContain("User ", site.Get(""));
        }

        [Fact]
        public void PostWithoutTheAntiForgeryTokenIsRefused()
        {
            // This Site is built without WithToken, so the login post is expected to throw and the
            // home page to stay signed out.
            var site = new Site();
            site.Get("Authen/Login");
            Assert.Throws<System.Exception>(() => site.Post("Authen/Login", ("user_id", "1")));
            Assert.DoesNotContain("User 1", site.Get(""));
        }
    }
}
