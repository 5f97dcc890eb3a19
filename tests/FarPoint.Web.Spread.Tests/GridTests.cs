/*
 * Round-trips a small grid through its own sort, paging and file formats. GridOfTenRows builds the
 * shared fixture: one sheet of ten rows whose number column counts down from 10 and whose text
 * column repeats that number, so sorting and reopening move known text. The tests sort, page, save
 * to Excel in the default and OOXML formats, and save to PDF. Saved bytes are reopened into a
 * fresh grid that has one empty sheet, and the tests check cells, cell types, notes, formats,
 * column widths and conditional formats. Reopened holds that save-and-open sequence for the sheet
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FarPoint.Excel;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Row r holds 10 - r in column 0 and "item " plus the same number in column 1: row 0 is 10
        /// and "item 10", and row 9 is 1 and "item 1".
        /// </summary>
        private static RalraNo GridOfTenRows()
        {
            var spread = new RalraNo();
            var sheet = new SheetView();
            spread.Sheets.Add(sheet);
            sheet.RowCount = 10;
            sheet.ColumnCount = 2;
            for (int row = 0; row < 10; row++)
            {
                sheet.SetValue(row, 0, 10 - row);
                sheet.SetValue(row, 1, "item " + (10 - row));
            }
            return spread;
        }

        [Fact]
        public void TheGridSortsPagesExportsToExcelAndPdfAndOpensItsExcelFile()
        {
            RalraNo spread = GridOfTenRows();
            SheetView sheet = spread.Sheets[0];
            // Row 9 is the "item 1" row before the sort, and the combo box list set on it is
            // looked for at the same model position in the reopened file.
            sheet.Cells[9, 1].CellType = new ComboBoxCellType(new[] { "red", "green" });

            // Sorting ascending on column 0 puts the value 1 first, so the view's row 0 reads
            // "item 1" and its row 9 reads "item 10".
            sheet.SortRows(0, true, true);
            Assert.Equal("item 1", sheet.GetText(0, 1));
            Assert.Equal("item 10", sheet.GetText(9, 1));

            sheet.AllowPage = true;
            sheet.PageSize = 4;
            // With four rows to a page, page 2 starts at row 2 × 4 = 8, so pages count from 0 and
            // the last page holds rows 8 and 9.
            spread.GotoPage(2);
            Assert.Equal(8, sheet.TopRow);
            Assert.Equal(2, spread.CurrentPage);

            var excel = new MemoryStream();
            Assert.True(spread.SaveExcel(excel));
            // The default save is checked only by comparing the stream's first four bytes with a
            // fixed signature.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, excel.ToArray().Take4());
            // The file opens again, its rows in the model's order (the sort orders the view); one that is no workbook
            // opens with a warning.
            var opened = new RalraNo();
            opened.Sheets.Add(new SheetView());
            Assert.True(opened.OpenExcel(new MemoryStream(excel.ToArray())));
            // Model row 2 still holds 10 - 2 = 8, although the sorted view showed "item 3" there.
            Assert.Equal("item 8", opened.Sheets[0].GetText(2, 1));
            // The combo box cell's list comes back as the cell's list.
            Assert.Equal(new[] { "red", "green" }, ((ComboBoxCellType)opened.Sheets[0].Cells[9, 1].CellType).Items);
            var warnings = new ExcelWarningList();
            // Plain ASCII text is not a workbook, so OpenExcel returns false and adds exactly one
            // entry to the list passed in.
            Assert.False(opened.OpenExcel(new MemoryStream(Encoding.ASCII.GetBytes("no workbook")), warnings));
            Assert.Equal(1, warnings.Count);

            // Printer.Ensure comes first so that page layout has a printer to read, and the output
            // is checked only for its leading "%PDF".
            Printer.Ensure();
            var pdf = new MemoryStream();
            spread.SavePdf(pdf);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.ToArray(), 0, 8));
        }

        [Fact]
        public void TheGridSavesItsCellsAndANoteAtItsCellAndOpensThemAndADecimalFormatInXlsx()
        {
            RalraNo spread = GridOfTenRows();
            SheetView sheet = spread.Sheets[0];
            // The note goes on row 2, column 0, and the 0.00 format goes on row 1, column 0.
            sheet.SetNote(2, 0, "checked");
            sheet.Cells[1, 0].CellType = new GeneralCellType { FormatString = "0.00" };
            var xlsx = new MemoryStream();
            Assert.True(spread.SaveExcel(xlsx, ExcelSaveFlags.UseOOXMLFormat, null));

            // The note shape spans columns 1 to 3 and rows 2 to 6, each edge at no offset within its cell.
            using (var zip = new ZipArchive(new MemoryStream(xlsx.ToArray())))
            using (var vml = new StreamReader(zip.GetEntry("xl/drawings/vmlDrawing1.vml").Open()))
            {
                // The note's anchor is stored in the VML drawing inside the XLSX zip, so the entry
                // is read as text and searched for the exact anchor string.
                Assert.Contains("<x:Anchor>1, 0, 2, 0, 3, 0, 6, 0</x:Anchor>", vml.ReadToEnd());
            }

            // The cells come back with their values; a decimal number format as a general cell type with that format.
            var opened = new RalraNo();
            opened.Sheets.Add(new SheetView());
            Assert.True(opened.OpenExcel(new MemoryStream(xlsx.ToArray())));
            // Model row 3 held 10 - 3 = 7 in both columns, so the text and the number must both
            // come back as 7.
            Assert.Equal("item 7", opened.Sheets[0].GetText(3, 1));
            Assert.Equal(7.0, Convert.ToDouble(opened.Sheets[0].GetValue(3, 0)));
            var formatted = new List<string>();
            // The format is sought in every named style of the reopened grid rather than on cell
            // (1, 0), so the check passes whichever style holds it: 2.5 formatted with 0.00 gives
            // "2.50".
            for (int i = 0; i < opened.NamedStyles.Count; i++)
            {
                formatted.Add(opened.NamedStyles[i].CellType.Format(2.5));
            }
            Assert.Contains("2.50", formatted);
        }
    }

    public class GridExcelSheetTests
    {
        /// <summary>
        /// Saves the grid to memory with the given flags, opens the bytes in a new grid that is
        /// given one empty sheet first, and returns that sheet. A failed save or open fails the
        /// calling test here.
        /// </summary>
        internal static SheetView Reopened(RalraNo spread, ExcelSaveFlags flags)
        {
            var file = new MemoryStream();
            Assert.True(spread.SaveExcel(file, flags, null));
            var opened = new RalraNo();
            opened.Sheets.Add(new SheetView());
            Assert.True(opened.OpenExcel(new MemoryStream(file.ToArray())));
            return opened.Sheets[0];
        }

        [Fact]
        public void ColumnWidthsComeBackFromXlsx()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 2, ColumnCount = 4 };
            spread.Sheets.Add(sheet);
            for (int column = 0; column < 4; column++)
                sheet.SetValue(0, column, column);
            sheet.Columns[0].Width = 50;
            sheet.Columns[1].Width = 120;
            sheet.Columns[3].Width = 200;
            // Column 2 is left unset, and its width is read before saving, so the check expects
            // whatever default the sheet gave it rather than a fixed number.
            int defaultWidth = sheet.Columns[2].Width;

            SheetView back = Reopened(spread, ExcelSaveFlags.UseOOXMLFormat);
            Assert.Equal(new[] { 50, 120, defaultWidth, 200 }, new[] { back.Columns[0].Width, back.Columns[1].Width, back.Columns[2].Width, back.Columns[3].Width });
        }

        [Fact]
        public void ConditionalFormatsComeBackFromXlsx()
        {
            var spread = new RalraNo();
            var sheet = new SheetView { RowCount = 2, ColumnCount = 3 };
            spread.Sheets.Add(sheet);
            sheet.SetValue(1, 2, 2);
            var red = new NamedStyle("red") { BackColor = System.Drawing.Color.Red };
            // One shared style backs two single-cell formats: greater than 5 on cell (0, 1), and
            // between 1 and 3 on cell (1, 2), which holds the value 2.
            sheet.SetConditionalFormat(0, 1, red, ComparisonOperator.GreaterThan, "5");
            sheet.SetConditionalFormat(1, 2, red, ComparisonOperator.Between, "1", "3");

            SheetView back = Reopened(spread, ExcelSaveFlags.UseOOXMLFormat);
            // Single also fails the test when the reopened cell has two formats or none.
            ConditionalFormat greater = back.GetConditionalFormats(0, 1).Single();
            Assert.Equal(ComparisonOperator.GreaterThan, greater.ComparisonOperator);
            // Colours are compared by ARGB value because Color equality also compares whether a
            // colour is named, and a colour read back from a file need not be the named Red.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), greater.Style.BackColor.ToArgb());
            ConditionalFormat between = back.GetConditionalFormats(1, 2).Single();
            Assert.Equal(ComparisonOperator.Between, between.ComparisonOperator);
            // The between rule's last expression is its upper bound: evaluated at cell (1, 2)
            // through the default data model, it gives 3.
            Assert.Equal(3.0, Convert.ToDouble(((FarPoint.Web.Spread.Model.DefaultSheetDataModel)back.DataModel).EvaluateExpression(1, 2, between.LastConditionExpression)));
            // Cell (0, 0) had no format, and a null result counts as empty too.
            Assert.Empty(back.GetConditionalFormats(0, 0) ?? new ConditionalFormat[0]);
        }
    }

    internal static class Bytes
    {
        /// <summary>
        /// Reads the first four bytes; an array shorter than four throws IndexOutOfRangeException.
        /// </summary>
        public static byte[] Take4(this byte[] bytes) => new[] { bytes[0], bytes[1], bytes[2], bytes[3] };
    }
}
