/*
 * Tests of the grid's Excel round trip and merged spans: most tests build a three-by-three sheet
 * through GridOf, set one cell or sheet property, and hand the RalraNo to
 * GridExcelSheetTests.Reopened with a set of save flags, then check the sheet it returns. The
 * flags choose the file kind: NoFlagsSet for xls and UseOOXMLFormat for xlsx, the latter also with
 * DataOnly. The span test works on the sheet alone. The conditional format test saves to a memory
 * stream and opens it into a second RalraNo of its own.
 */
using System;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>The web grid's Excel open and save, merged spans and conditional formats.</summary>
    public class ExcelRoundTripTests
    {
        /// <summary>
        /// Returns a new RalraNo whose only sheet, handed out through sheet, has three rows and
        /// three columns, so cell (0, 0) exists before any value or span is set.
        /// </summary>
        private static RalraNo GridOf(out SheetView sheet)
        {
            var spread = new RalraNo();
            sheet = new SheetView { RowCount = 3, ColumnCount = 3 };
            spread.Sheets.Add(sheet);
            return spread;
        }

        [Fact]
        public void TheDefaultColumnWidthComesBackFromXlsx()
        {
            RalraNo spread = GridOf(out SheetView sheet);
            sheet.SetValue(0, 0, 1);
            sheet.DefaultColumnWidth = 150;

            Assert.Equal(150, GridExcelSheetTests.Reopened(spread, ExcelSaveFlags.UseOOXMLFormat).DefaultColumnWidth);
        }

        [Fact]
        public void ANumberErrorComesBackFromXlsAsANumberError()
        {
            RalraNo spread = GridOf(out SheetView sheet);
            sheet.SetValue(0, 0, CalcError.Number);

            Assert.Equal(CalcError.Number, GridExcelSheetTests.Reopened(spread, ExcelSaveFlags.NoFlagsSet).GetValue(0, 0));
        }

        [Fact]
        public void ATimeSpanIsSavedAsDaysInADataOnlyFile()
        {
            RalraNo spread = GridOf(out SheetView sheet);
            // Twelve hours is half a day, so the data-only xlsx must hold 0.5 (12 / 24) rather
            // than a time value.
            sheet.SetValue(0, 0, TimeSpan.FromHours(12));

            Assert.Equal(0.5, Convert.ToDouble(GridExcelSheetTests.Reopened(spread, ExcelSaveFlags.UseOOXMLFormat | ExcelSaveFlags.DataOnly).GetValue(0, 0)));
        }

        [Fact]
        public void AFormulaWithABooleanInAnArrayConstantIsSavedToXls()
        {
            RalraNo spread = GridOf(out SheetView sheet);
            sheet.SetFormula(0, 0, "SUM({1,TRUE;2,#N/A})");

            Assert.StartsWith("SUM({1,", GridExcelSheetTests.Reopened(spread, ExcelSaveFlags.NoFlagsSet).GetFormula(0, 0));
        }

        [Fact]
        public void SettingAMergedCellsColumnSpanAgainKeepsItsRows()
        {
            GridOf(out SheetView sheet);
            sheet.Cells[0, 0].RowSpan = 2;
            sheet.Cells[0, 0].ColumnSpan = 2;

            // Setting the same column span a second time must not reset the row span set just
            // before it, and setting the row span again below must keep the column span.
            sheet.Cells[0, 0].ColumnSpan = 2;
            Assert.Equal(2, sheet.Cells[0, 0].RowSpan);
            sheet.Cells[0, 0].RowSpan = 2;
            Assert.Equal(2, sheet.Cells[0, 0].ColumnSpan);
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat)]
        public void ASecondWorkbookSheetsConditionalFormatGoesIntoTheChosenGridSheet(ExcelSaveFlags flags)
        {
            var spread = new RalraNo();
            spread.Sheets.Add(new SheetView { RowCount = 2, ColumnCount = 2 });
            var second = new SheetView { RowCount = 2, ColumnCount = 2 };
            spread.Sheets.Add(second);
            second.SetValue(0, 1, 7);
            second.SetConditionalFormat(0, 1, new NamedStyle("red") { BackColor = System.Drawing.Color.Red }, ComparisonOperator.GreaterThan, "5");
            var file = new MemoryStream();
            Assert.True(spread.SaveExcel(file, flags, null));

            var opened = new RalraNo();
            // The opened RalraNo gets three empty sheets so that index 2 exists; the check below
            // reads grid sheet 2 for the format that was saved on the second workbook sheet.
            for (int i = 0; i < 3; i++)
                opened.Sheets.Add(new SheetView());
            Assert.True(opened.OpenExcel(new MemoryStream(file.ToArray()), 2, 1));
            Assert.Equal(ComparisonOperator.GreaterThan, Assert.Single(opened.Sheets[2].GetConditionalFormats(0, 1)).ComparisonOperator);
        }
    }
}
