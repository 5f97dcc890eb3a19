/*
 * Checks two exports of a sheet: a PDF save with a page header that ends in a slash, and a text
 * export of a column range that must not run past the asked columns.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class PdfAndTextExportTests
    {
        [Fact]
        public void APdfWhoseHeaderEndsWithASlashIsSaved()
        {
            var spread = new RalraNo();
            var sheet = new SheetView();
            spread.Sheets.Add(sheet);
            sheet.RowCount = 2;
            sheet.ColumnCount = 2;
            sheet.SetValue(0, 0, "a");
            sheet.PrintInfo.Header = "Report/";

            Printer.Ensure();
            var pdf = new MemoryStream();
            spread.SavePdf(pdf);
            // Only the leading "%PDF" is checked, so the test passes as long as the save completes
            // with a PDF header.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.ToArray(), 0, 8));
        }

        [Fact]
        public void ATextExportFromALaterColumnKeepsToTheAskedColumns()
        {
            var sheet = new SheetView();
            sheet.RowCount = 1;
            sheet.ColumnCount = 6;
            sheet.SetValue(0, 0, "a");
            sheet.SetValue(0, 1, "b");
            sheet.SetValue(0, 2, "c");
            sheet.ColumnHeader.Cells[0, 3].Value = "D";

            // Columns 2 to 4 are asked for; data ends at column 2 and a header label stands in column 3, so columns
            // 2 and 3 are written, and not columns 2 to 5.
            var stream = new MemoryStream();
            Assert.True(sheet.SaveTextFileRange(0, 2, 1, 3, stream, true, Model.IncludeHeaders.ColumnHeadersCustomOnly, "\n", ",", "", Encoding.UTF8));
            string[] lines = new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd().Split('\n');
            Assert.Equal(",D", lines[0]);
            Assert.Equal("c,", lines[1]);
        }
    }
}
