/*
 * Checks the site's entry points: the home page must link each of three areas' start pages, each
 * page's title must begin with its area's name, and a sheet page must load for several signed-in
 * sessions at once.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace WelnoMex.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomePageLinksTheAreaStartPages()
        {
            var page = new Site().Get("");
            foreach (var area in new[] { "Master", "Breeding", "Depreciation" })
            {
                Assert.Contains("/" + area + "/Home/Index", page);
                Assert.Contains("<title>" + area, new Site().Get(area + "/Home/Index"));
            }
        }

        [Fact]
        public void SignedInSheetsLoadAtOnceInSeveralSessions()
        {
            // The sign-in filter reads each request's site access while other requests do the same.
            var sessions = Enumerable.Range(0, 4).Select(i => new Site().SignIn()).ToArray();
            // Four sessions with five requests each put twenty requests in flight before any of
            // them is awaited.
            var loads = sessions.SelectMany(s => Enumerable.Range(0, 5).Select(i => s.Http.GetAsync("Housing/RPL/HSGRPLDT01"))).ToArray();
            Task.WaitAll(loads);
            Assert.All(loads, l => Assert.Equal(HttpStatusCode.OK, l.Result.StatusCode));
        }
    }
}
