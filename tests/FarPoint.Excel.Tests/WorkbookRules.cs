/*
 * Saves a small two-sheet workbook through ExcelFileHandler and reads it back to check the rules
 * the file jobs rest on. A saved stream must be recognised as binary or as OOXML, and other bytes
 * must be rejected. The sheet list must be readable on its own without loading cells, and a
 * password-protected file must open only with its password. A back colour in an .xls format must
 * come back as a fill pattern. Save builds the shared fixture most tests start from and rewinds
 * it, so each reader starts at the first byte.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>Rules the jobs rest on: format detection, sheet lists, password protection, cell fills.</summary>
    public class WorkbookRules
    {
        /// <summary>
        /// Builds sheets "Plan" and "Budget" with one value each and saves them with the given
        /// flags and password (null for none). The stream is returned at position 0, ready for
        /// IsExcelStream or Open.
        /// </summary>
        private static MemoryStream Save(ExcelSaveFlags flags, string password)
        {
            WorkbookHost host = new WorkbookHost();
            host.AddSheet("Plan")[0, 0].Value = "secret";
            host.AddSheet("Budget")[3, 2].Value = 12.5;
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, flags, password));
            file.Position = 0;
            return file;
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet, true)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat, false)]
        public void SavedFilesAreRecognisedByFormat(ExcelSaveFlags flags, bool binary)
        {
            // isBiff starts as the opposite of the expected answer, so the assert below passes
            // only if IsExcelStream sets the flag itself rather than leaving it as passed in.
            bool isBiff = !binary;
            Assert.True(new ExcelFileHandler(new WorkbookHost()).IsExcelStream(Save(flags, null), ref isBiff));
            Assert.Equal(binary, isBiff);
        }

        [Fact]
        public void OtherDataIsNotAWorkbook()
        {
            MemoryStream text = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("just some text, not a workbook"));
            // isBiff starts true, so the false result has to come from the bytes and not from the
            // flag.
            bool isBiff = true;
            Assert.False(new ExcelFileHandler(new WorkbookHost()).IsExcelStream(text, ref isBiff));
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat)]
        public void SheetNamesAreListedWithoutLoadingCells(ExcelSaveFlags flags)
        {
            WorkbookHost read = new WorkbookHost();
            ArrayList names = new ArrayList();
            // Passing a list as the third argument makes Open fill it with the sheet names in
            // workbook order. The asserts show the host's sheets are left without cells in this
            // mode; Open's return value is not checked here.
            new ExcelFileHandler(read).Open(null, Save(flags, null), names, -1, ExcelOpenFlags.NoFlagsSet, null);
            Assert.Equal(new object[] { "Plan", "Budget" }, names.ToArray());
            Assert.All(read.Sheets, sheet => Assert.Empty(sheet.Cells));
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat)]
        public void APasswordProtectedFileOpensOnlyWithItsPassword(ExcelSaveFlags flags)
        {
            WorkbookHost read = new WorkbookHost();
            // Opening with the same password the file was saved with gives back the cell text of
            // the first sheet.
            Assert.True(new ExcelFileHandler(read).Open(null, Save(flags, "pa55word"), null, -1, ExcelOpenFlags.NoFlagsSet, "pa55word"));
            Assert.Equal("secret", read.Sheets[0].Find(0, 0).Value);

            // A fresh stream is saved for the wrong try. A wrong password makes Open throw
            // ExcelException with code IncorrectPassword instead of returning false.
            ExcelException wrong = Assert.Throws<ExcelException>(() =>
                new ExcelFileHandler(new WorkbookHost()).Open(null, Save(flags, "pa55word"), null, -1, ExcelOpenFlags.NoFlagsSet, "guess"));
            Assert.Equal(ExcelExceptionCode.IncorrectPassword, wrong.Code);
        }
        [Fact]
        public void AXlsFormatWithABackColourReadsAsSolidFillAndOneWithoutAsNoFill()
        {
            WorkbookHost host = new WorkbookHost();
            // Format 0 sets a back colour. A1 has no style set, while A2 uses format 0, so after
            // the round trip A1 reads as FillPattern.None and A2 as Solid. ReadXFs entries are
            // cast to ExcelXFormat to reach FillPattern.
            host.Formats.Add(new ExcelXFormat { Font = new Font("Arial", 10f), IsBackSet = true, BackForeColor = Color.Red });
            WorkbookHost.Sheet sheet = host.AddSheet("Fills");
            sheet[0, 0].Value = "plain";
            sheet[1, 0].Value = "red";
            sheet[1, 0].Style = 0;
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, ExcelSaveFlags.NoFlagsSet));
            file.Position = 0;

            WorkbookHost read = new WorkbookHost();
            Assert.True(new ExcelFileHandler(read).Open(null, file, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            WorkbookHost.Sheet fills = read.Sheets.Single();
            Assert.Equal(FillPattern.None, ((ExcelXFormat)read.ReadXFs[fills.Find(0, 0).Style]).FillPattern);
            Assert.Equal(FillPattern.Solid, ((ExcelXFormat)read.ReadXFs[fills.Find(1, 0).Style]).FillPattern);
        }
    }
}
