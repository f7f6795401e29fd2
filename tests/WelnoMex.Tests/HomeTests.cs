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
    }
}
