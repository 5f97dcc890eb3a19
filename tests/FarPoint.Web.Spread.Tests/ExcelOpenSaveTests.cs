/*
 * Saves a grid built in memory to .xlsx or .xls, opens the bytes into a new grid, and compares its
 * values and formulas with what was written. Xlsx builds the shared workbook and Opened reads a
 * saved stream back with the given flags.
 */
using System;
using System.IO;
using FarPoint.Excel;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>The web grid's Excel save and open: the .xlsx kind of its flags, the formulas of a data-only open, an .xls formula's range.</summary>
    public class ExcelOpenSaveTests
    {
        /// <summary>
        /// The bytes are copied into a new stream, so the same saved file can be opened more than
        /// once, as the data-only test does.
        /// </summary>
        private static RalraNo Opened(MemoryStream file, ExcelOpenFlags flags)
        {
            var opened = new RalraNo();
            opened.Sheets.Add(new SheetView());
            Assert.True(opened.OpenExcel(new MemoryStream(file.ToArray()), flags));
            return opened;
        }

        private static MemoryStream Xlsx()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 2, ColumnCount = 300 };
            spread.Sheets.Add(sheet);
            // Column 280 lies past the 256 columns an .xls sheet can hold.
            sheet.SetValue(0, 280, 7);
            sheet.SetValue(0, 0, 2);
            sheet.SetFormula(1, 0, "A1*3");
            var xlsx = new MemoryStream();
            Assert.True(spread.SaveExcel(xlsx, ExcelSaveFlags.UseOOXMLFormat, null));
            return xlsx;
        }

        [Fact]
        public void AnXlsxSaveKeepsColumnsPastTheOldLimit()
        {
            Assert.Equal(7.0, Convert.ToDouble(Opened(Xlsx(), ExcelOpenFlags.NoFlagsSet).Sheets[0].GetValue(0, 280)));
        }

        [Fact]
        public void AnXlsxOpenedDataOnlyLeavesItsFormulasUnlessAskedForThem()
        {
            var xlsx = Xlsx();
            // DataOnly drops the formula in A2, but DataAndFormulasOnly keeps it as written.
            Assert.True(string.IsNullOrEmpty(Opened(xlsx, ExcelOpenFlags.DataOnly).Sheets[0].GetFormula(1, 0)));
            Assert.Equal("A1*3", Opened(xlsx, ExcelOpenFlags.DataAndFormulasOnly).Sheets[0].GetFormula(1, 0));
        }

        [Fact]
        public void AnXlsKeepsARangeWhoseCornersDifferAsWritten()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 5, ColumnCount = 3 };
            spread.Sheets.Add(sheet);
            sheet.SetValue(0, 0, 2);
            sheet.SetValue(1, 0, 5);
            sheet.SetFormula(1, 2, "SUM($A$1:A2)");
            var xls = new MemoryStream();
            // Without UseOOXMLFormat the save writes an .xls file.
            Assert.True(spread.SaveExcel(xls, ExcelSaveFlags.NoFlagsSet, null));
            var opened = Opened(xls, ExcelOpenFlags.NoFlagsSet).Sheets[0];
            Assert.Equal("SUM($A$1:A2)", opened.GetFormula(1, 2));
            // 2 + 5 = 7 after the reopen, so the range still covers A1:A2.
            Assert.Equal(7.0, Convert.ToDouble(opened.GetValue(1, 2)));
        }
    }
}
