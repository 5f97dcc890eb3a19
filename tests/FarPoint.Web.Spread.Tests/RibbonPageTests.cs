/*
 * Drives the ribbon sample page through postbacks of its buttons and checks the grid's rendered
 * columns and sheet tabs after each one.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class RibbonPageTests
    {
        private const string Page = "SpreadASP_Ribbon.aspx";

        /// <summary>
        /// Counts rendered col elements whose id is RalraNo1col followed by a number and v, and
        /// takes that as the visible column count.
        /// </summary>
        private static int Columns(string html) => Regex.Matches(html, "<col [^>]*id=RalraNo1col\\d+v ").Count;

        [Fact]
        public void Page074AddsAndRemovesAColumnAndAddsAndDeletesASheet()
        {
            using (var site = new Site("074_SpreadASPRibbon"))
            {
                int columns = Columns(site.Get(Page));

                // The column buttons post the grid's state with the active cell at row 0, column
                // 1.
                site.PostBack(Page, "AddColumnButton", "", site.GridData("RalraNo1", 0, 1));
                Assert.Equal(columns + 1, Columns(site.Html));

                site.PostBack(Page, "RemoveColumnButton", "", site.GridData("RalraNo1", 0, 1));
                Assert.Equal(columns, Columns(site.Html));

                // A second sheet's tab label shows as Sheet2 followed by a non-breaking space.
                Assert.DoesNotContain("Sheet2&nbsp;", site.Html);
                site.PostBack(Page, "AddSheetButton", "");
                Assert.Contains("Sheet2&nbsp;", site.Html);

                site.PostBack(Page, "DeleteSheetButton", "");
                Assert.DoesNotContain("Sheet2&nbsp;", site.Html);
            }
        }
    }
}
