using System.IO;
using System.Text;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class GridTests
    {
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
        public void TheGridSortsPagesAndExportsToExcelAndPdf()
        {
            RalraNo spread = GridOfTenRows();
            SheetView sheet = spread.Sheets[0];

            sheet.SortRows(0, true, true);
            Assert.Equal("item 1", sheet.GetText(0, 1));
            Assert.Equal("item 10", sheet.GetText(9, 1));

            sheet.AllowPage = true;
            sheet.PageSize = 4;
            spread.GotoPage(2);
            Assert.Equal(8, sheet.TopRow);
            Assert.Equal(2, spread.CurrentPage);

            var excel = new MemoryStream();
            Assert.True(spread.SaveExcel(excel));
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, excel.ToArray().Take4());

            Printer.Ensure();
            var pdf = new MemoryStream();
            spread.SavePdf(pdf);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.ToArray(), 0, 8));
        }
    }

    internal static class Bytes
    {
        public static byte[] Take4(this byte[] bytes) => new[] { bytes[0], bytes[1], bytes[2], bytes[3] };
    }
}
