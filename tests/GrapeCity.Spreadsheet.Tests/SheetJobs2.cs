/*
 * Covers four unrelated worksheet features, each on a fresh sheet. They are alternating row styles
 * resolved through GetStyleFormat, a theme colour with tint sent both ways through ColorManager,
 * delimited text split into columns, and an in-workbook hyperlink followed on click. Each result
 * is read back from the sheet or workbook, not from the feature object.
 */
using System;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class SheetJobs2
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void AlternatingRowStylesRepeatUnderTheCellsOwnStyles()
        {
            var sheet = NewSheet();
            IWorksheet ws = sheet;
            ws.Styles.AlternatingRows.Count = 2;
            ws.Styles.AlternatingRows[1].Interior.ApplyInterior(new Fill(Color.FromArgb(1, 2, 3)));
            // With a count of 2, the style at index 1 reaches row index 3 but not row index 2, so
            // the pattern repeats every two rows beneath the cell's own format.
            Assert.Equal(Color.FromArgb(1, 2, 3), sheet.GetStyleFormat(3, 0, true).Fill.BackgroundColor);
            Assert.True(sheet.GetStyleFormat(2, 0, true).Fill.IsEmpty() || sheet.GetStyleFormat(2, 0, true).Fill.BackgroundColor != Color.FromArgb(1, 2, 3));
        }

        [Fact]
        public void SchemeColorsKeepThemeAndLightness()
        {
            var sheet = NewSheet();
            var manager = new ColorManager();
            var scheme = manager.ToSchemeColor(sheet.Workbook, Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.4));
            Assert.True(scheme.IsThemeColor);
            // The 0.4 tint survives as TintAndShade. Converting back gives a Theme colour with the
            // same Tint, to six decimal places.
            Assert.Equal(0.4, scheme.TintAndShade, 6);
            var back = manager.ToColor(sheet.Workbook, scheme);
            Assert.Equal(ColorType.Theme, back.Type);
            Assert.Equal(0.4, back.Tint, 6);
        }

        [Fact]
        public void TextToColumnsSplitsAtDelimitersAndReadsNumbers()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, "a,\"b,c\",3");
            sheet.SetValue(1, 0, "d,,5");
            // The double-quoted "b,c" stays one field, so "a,\"b,c\",3" splits into three columns.
            // "d,,5" also gives three, one of them empty.
            Assert.Equal(3, sheet.GetTextToColumnsCount(0, 0, 2, 1, TextParsingType.Delimited, null, false, false, false, true, false, false, '\0', TextQualifier.DoubleQuote));
            // Field index 1 is marked Skip, so the quoted field and row two's empty field are
            // dropped. The numbers then move left into column 1 as doubles.
            sheet.Range(0, 0, 2, 1).TextToColumns(-1, -1, TextParsingType.Delimited, TextQualifier.DoubleQuote, false, false, false, true, false, false, '\0',
                new[] { Tuple.Create(1, ColumnDataType.Skip) }, '\0', '\0', false);
            Assert.Equal("a", sheet.GetValue(0, 0));
            Assert.Equal(3.0, sheet.GetValue(0, 1));
            Assert.Equal(5.0, sheet.GetValue(1, 1));
        }

        [Fact]
        public void ClickOnAHyperlinkToAPlaceSelectsIt()
        {
            var sheet = NewSheet();
            var other = sheet.Workbook.Worksheets.Add("Data");
            sheet.SetHyperlink(0, 0, new Hyperlink(HyperlinkType.Range) { SubAddress = "Data!C4" });
            sheet.OnCellClick(0, 0);
            Assert.Same(other, sheet.Workbook.ActiveSheet);
            other.View.GetActiveCell(out int row, out int column);
            // The sub-address "Data!C4" becomes the zero-based cell (3, 2) on the sheet the click
            // activated.
            Assert.Equal((3, 2), (row, column));
        }
    }
}
