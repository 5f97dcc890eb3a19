using System.Text.RegularExpressions;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class PageTests
    {
        [Fact]
        public void Page022ShowsTwoGridsWithTheirClientScript()
        {
            using (var site = new Site("022_WebApplication15"))
            {
                string html = site.Get("File1.aspx");

                Assert.Contains("id=\"RalraNo1\"", html);
                Assert.Contains("id=\"RalraNo2\"", html);
                Assert.Equal(2, Regex.Matches(html, "the_ralraNo.Init\\(").Count);
                Match script = Regex.Match(html, "<script src=\"(/fp_client/[^\"]*/ralrano.js)\"");
                Assert.True(script.Success);
                Assert.Contains("the_ralraNo", site.Get(script.Groups[1].Value.TrimStart('/')));
            }
        }
    }
}
