/*
 * Loads sample pages through Site and checks the HTML they render and the scripts they link,
 * posting a grid edit back the way the grid's client script does.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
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
                // One client Init call is expected per grid, so the count must be exactly two.
                Assert.Equal(2, Regex.Matches(html, "the_ralraNo.Init\\(").Count);
                Match script = Regex.Match(html, "<script src=\"(/fp_client/[^\"]*/ralrano.js)\"");
                Assert.True(script.Success);
                // The captured src starts with a slash, which is trimmed because Url adds its own.
                Assert.Contains("the_ralraNo", site.Get(script.Groups[1].Value.TrimStart('/')));
            }
        }
    
        [Fact]
        public void Page033EditsADateColumnWithTheCalendarCellType()
        {
            using (var site = new Site("033_InvalidDateFormat"))
            {
                const string page = "InvalidDate.aspx";
                // The first Get fills Site.Html, from which GridData and PostBack read the grid
                // state and the hidden fields.
                site.Get(page);

                // The edit puts the text into row 0, column 0 with the active cell also at 0, 0,
                // and raises the grid's Update event.
                site.PostBack(page, "RalraNo1", "Update", site.GridData("RalraNo1", 0, 0, 0, 0, "03/05/2024"));

                // The posted text is parsed with the column's MM/dd/yyyy format and shown back in it.
                Assert.Contains("03/05/2024", site.Html);
                Assert.Contains("$create(AjaxControlToolkit.CalendarBehavior", site.Html);

                // The page loads the script that defines the calendar behaviour it creates.
                var scripts = new StringBuilder();
                foreach (Match m in Regex.Matches(site.Html, "<script src=\"/([^\"]+)\""))
                {
                    // Script URLs are HTML-decoded first because attribute values on the page are
                    // HTML-encoded.
                    scripts.Append(site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value)));
                }
                Assert.Contains("behavior(\"CalendarBehavior\"", scripts.ToString());
            }
        }
}
}
