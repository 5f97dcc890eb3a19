/*
 * Tests of paging, search, row formulas, saved sheet settings, filter items and currency text,
 * each on a sheet built within the test. PagedSpread exposes the protected OnLastPage so the
 * last-page step can be driven directly, and MatchItem sets a filter string so that ShowInDropDown
 * can be asked about a column. Tests that move columns set values through DataModel by model
 * column and read results by view column. The currency test swaps the thread culture and restores
 * it in finally, so later tests on the same thread keep their own culture.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using FarPoint.Web.Spread.Renderer;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>The web grid's paging, search, row formulas, saved sheet settings, filter items and currency text.</summary>
    public class PagingSearchAndSettingsTests
    {
        /// <summary>
        /// Subclass whose only member reaches the protected OnLastPage from a test.
        /// </summary>
        private class PagedSpread : RalraNo
        {
            public void LastPage() { OnLastPage(); }
        }

        [Fact]
        public void TheLastPageOfRowsThatFillWholePagesIsTheirLastFullPage()
        {
            var spread = new PagedSpread();
            // Eight rows at four a page make exactly two pages, rows 0-3 and 4-7, so the last page
            // must start at row 4, not at row 8 past the end.
            var sheet = new SheetView { RowCount = 8, ColumnCount = 1, AllowPage = true, PageSize = 4 };
            spread.Sheets.Add(sheet);
            spread.LastPage();
            Assert.Equal(4, sheet.TopRow);
        }

        [Fact]
        public void AnExactWildcardSearchFindsTheTextAroundItsInnerStar()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 2, ColumnCount = 1 };
            spread.Sheets.Add(sheet);
            sheet.SetValue(0, 0, "b");
            sheet.SetValue(1, 0, "axb");
            int row = -1, column = -1;
            // Row 0 holds "b", which lacks the leading "a", while row 1 holds "axb", which is "a",
            // then any text, then "b"; the search returns the matched cell text and sets row and
            // column by reference.
            Assert.Equal("axb", spread.Search(0, "a*b", false, true, false, true, true, false, false, 0, 0, ref row, ref column));
            Assert.Equal(1, row);
        }

        [Fact]
        public void ABlockRangeSearchKeepsToItsStartColumnOnLaterRows()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 3, ColumnCount = 3 };
            spread.Sheets.Add(sheet);
            sheet.SetValue(1, 0, "x");
            sheet.SetValue(2, 1, "x");
            int row = -1, column = -1;
            // With the search starting at row 0, column 1 in a block range, the "x" at (1, 0) lies
            // left of the start column and is passed over, so the first hit is (2, 1).
            spread.Search(0, "x", false, true, false, false, true, false, false, true, 0, 1, -1, -1, ref row, ref column);
            Assert.Equal((2, 1), (row, column));
        }

        [Fact]
        public void ARowFormulaIsReadAtItsRowAfterASort()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 3, ColumnCount = 2 };
            spread.Sheets.Add(sheet);
            // Column 0 gets 3, 2 and 1, so an ascending sort reverses the rows and moves the row
            // holding the formula from 0 to 2.
            for (int row = 0; row < 3; row++)
                sheet.SetValue(row, 0, 3 - row);
            sheet.Rows[0].Formula = "2+4";
            string formula = sheet.Rows[0].Formula;
            // The stored text is read back, and must not be empty, so the check after the sort
            // compares against what the sheet itself keeps.
            Assert.NotEqual(string.Empty, formula);

            sheet.SortRows(0, true, true);
            Assert.Equal(formula, sheet.Rows[2].Formula);
            Assert.Equal(string.Empty, sheet.Rows[0].Formula);
        }

        [Fact]
        public void ASavedSheetOpensWithItsOperationMode()
        {
            var sheet = new SheetView { RowCount = 2, ColumnCount = 2, OperationMode = OperationMode.ReadOnly };
            new RalraNo().Sheets.Add(sheet);
            var saved = new MemoryStream();
            Assert.True(sheet.Save(saved, false));

            var opened = new SheetView();
            new RalraNo().Sheets.Add(opened);
            Assert.True(opened.Open(new MemoryStream(saved.ToArray())));
            Assert.Equal(OperationMode.ReadOnly, opened.OperationMode);
        }

        [Fact]
        public void SavedMovedColumnsReplaceTheColumnOrderTheSheetHad()
        {
            var sheet = new SheetView { RowCount = 2, ColumnCount = 3 };
            new RalraNo().Sheets.Add(sheet);
            sheet.MoveColumn(0, 1, 3);
            // A data section with the column moves alone (columns 1 and 2 swapped) and no data area.
            string saved = "<Sheet><Data><MoveInfo><Info vIndex=\"1\" mIndex=\"2\" /><Info vIndex=\"2\" mIndex=\"1\" /></MoveInfo></Data></Sheet>";

            // Opening this XML on the same sheet must replace the move made above instead of
            // adding to it: view 0 keeps model 0, and views 1 and 2 show models 2 and 1 as listed.
            Assert.True(sheet.Open(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(saved))));
            Assert.Equal(new[] { 0, 2, 1 }, new[] { sheet.GetModelColumnFromViewColumn(0), sheet.GetModelColumnFromViewColumn(1), sheet.GetModelColumnFromViewColumn(2) });
        }

        private class MatchItem : DefaultFilterItem
        {
            public MatchItem(SheetView sheet, string text) : base(sheet) { FilterByString = text; }
        }

        [Fact]
        public void AFilterItemReadsItsViewColumnOnEveryRowOfMovedColumns()
        {
            var sheet = new SheetView { RowCount = 2, ColumnCount = 3 };
            new RalraNo().Sheets.Add(sheet);
            sheet.MoveColumn(0, 1, 3);
            // View column 0 shows model column 1.
            for (int row = 0; row < 2; row++)
            {
                sheet.DataModel.SetValue(row, 0, "x");
                sheet.DataModel.SetValue(row, 2, "y");
            }
            sheet.DataModel.SetValue(0, 1, "a");
            sheet.DataModel.SetValue(1, 1, "b");

            // Both rows of view column 0 are checked. "b" sits in model column 1 on row 1, so it
            // is found; "y" sits only in model column 2, which view column 0 does not show.
            Assert.True(new MatchItem(sheet, "b").ShowInDropDown(0, new[] { 0, 1 }));
            Assert.False(new MatchItem(sheet, "y").ShowInDropDown(0, new[] { 0, 1 }));
        }

        [Fact]
        public void ACurrencyInACommaDecimalCultureKeepsItsThousands()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // In de-DE the decimal separator is a comma and the group separator a dot, so the
                // full text ends in ",00"; with that part dropped, the formatter's text must still
                // keep the dot that groups the thousands.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                string full = 1000m.ToString("C");
                Assert.Equal(full.Replace(",00", ""), new CurrencyFormatter().Format(1000m));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
