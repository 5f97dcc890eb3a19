using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// The jobs of the file layer, driven through ExcelFileHandler with a host as the grid drives
    /// it: a workbook saved as .xlsx and as .xls and opened again, and a two-sheet file read whole.
    /// </summary>
    public class WorkbookJobs
    {
        /// <summary>B1*C1 as a parsed expression: two cell references and the multiply token.</summary>
        private static readonly byte[] ProductOfB1AndC1 = { 0x44, 0x00, 0x00, 0x01, 0xC0, 0x44, 0x00, 0x00, 0x02, 0xC0, 0x05 };

        /// <summary>A1 text in a bold format with two decimals, B1 and C1 numbers, D1 their product.</summary>
        private static WorkbookHost PriceList(object formula)
        {
            WorkbookHost host = new WorkbookHost();
            host.Formats.Add(new ExcelXFormat { Font = new Font("Arial", 10f, FontStyle.Bold), FormatID = -1, Format = "0.00" });
            WorkbookHost.Sheet sheet = host.AddSheet("Prices");
            sheet[0, 0].Value = "Widget";
            sheet[0, 0].Style = 0;
            sheet[0, 1].Value = 2.5;
            sheet[0, 2].Value = 4.0;
            sheet[0, 3].Value = 10.0;
            sheet[0, 3].Formula = formula;
            return host;
        }

        internal static T SaveAndOpen<T>(T host, ExcelSaveFlags flags) where T : WorkbookHost, new()
        {
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, flags));
            file.Position = 0;
            T read = new T();
            Assert.True(new ExcelFileHandler(read).Open(null, file, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            return read;
        }

        /// <summary>
        /// A host that gives its defined names (of the workbook, each a number or no formula at
        /// all) in the order of its list and keeps the names of the workbook it reads.
        /// </summary>
        private class NamesHost : WorkbookHost, JalneFenWrite, JalneFenBiffRead
        {
            public List<KeyValuePair<string, byte[]>> Names = new List<KeyValuePair<string, byte[]>>();
            public List<string> ReadNames = new List<string>();

            bool JalneFenWrite.ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames)
            {
                foreach (KeyValuePair<string, byte[]> name in Names)
                {
                    names.Add(name.Key);
                    definitions.Add(name.Value == null ? null : new ArrayList { name.Value });
                }
                return true;
            }

            bool JalneFenBiffRead.ExcelSetCustomNames(short sheetIndex, ArrayList customNames)
            {
                // The names come with each sheet and once more for the workbook (-1).
                if (sheetIndex == -1)
                {
                    foreach (object[] name in customNames)
                        ReadNames.Add((string)name[0]);
                }
                return true;
            }
        }

        /// <summary>The parsed formula of a whole number constant.</summary>
        private static byte[] Number(byte value)
        {
            return new byte[] { 0x1E, value, 0x00 };
        }

        [Fact]
        public void XlsOpenedWithDocumentCachingKeepsItsDefinedNamesInOrder()
        {
            // A macro workbook (its VBA storage lets the save write cached records back) whose
            // names are not in alphabetical order, one of them without a formula.
            NamesHost source = new NamesHost();
            source.AddSheet("Data")[0, 0].Value = 1.0;
            source.Names.Add(new KeyValuePair<string, byte[]>("Zeta", Number(1)));
            source.Names.Add(new KeyValuePair<string, byte[]>("Pending", null));
            source.Names.Add(new KeyValuePair<string, byte[]>("Alpha", Number(2)));
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(source).Save(file, ExcelSaveFlags.NoFlagsSet));
            file.Position = 0;
            CompoundFile container = new CompoundFile(source);
            container.Load(file);
            container.AddStorage("_VBA_PROJECT_CUR");
            MemoryStream macroFile = new MemoryStream();
            container.Save(macroFile);
            macroFile.Position = 0;

            // The grid keeps the names with formulas, sorted, and saves with document caching.
            NamesHost grid = new NamesHost();
            ExcelFileHandler handler = new ExcelFileHandler(grid);
            Assert.True(handler.Open(null, macroFile, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            grid.Names.Add(new KeyValuePair<string, byte[]>("Alpha", Number(2)));
            grid.Names.Add(new KeyValuePair<string, byte[]>("Zeta", Number(1)));
            MemoryStream saved = new MemoryStream();
            Assert.True(handler.Save(saved, ExcelSaveFlags.DocumentCaching));

            saved.Position = 0;
            NamesHost read = new NamesHost();
            Assert.True(new ExcelFileHandler(read).Open(null, saved, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            Assert.Equal(new[] { "Zeta", "Pending", "Alpha" }, read.ReadNames);
        }

        [Fact]
        public void XlsSavedWithDocumentCachingKeepsTheStreamOfItsMacroStorage()
        {
            // A macro workbook as Excel stores it: the Workbook stream and a VBA storage holding
            // its own stream, but no control streams, so the save adds those beside the storage.
            WorkbookHost source = new WorkbookHost();
            source.AddSheet("Data")[0, 0].Value = 1.0;
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(source).Save(file, ExcelSaveFlags.NoFlagsSet));
            file.Position = 0;
            CompoundFile plain = new CompoundFile(source);
            Assert.True(plain.Load(file));
            CompoundFile container = new CompoundFile(source);
            container.AddStream("Workbook", plain.GetStream("Workbook"));
            container.AddStorage("_VBA_PROJECT_CUR");
            container.AddStreamTo("dir", new MemoryStream(new byte[] { 1, 2, 3 }), "_VBA_PROJECT_CUR");
            MemoryStream macroFile = new MemoryStream();
            Assert.True(container.Save(macroFile));
            macroFile.Position = 0;

            ExcelFileHandler handler = new ExcelFileHandler(new WorkbookHost());
            Assert.True(handler.Open(null, macroFile, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            MemoryStream saved = new MemoryStream();
            Assert.True(handler.Save(saved, ExcelSaveFlags.DocumentCaching));

            saved.Position = 0;
            CompoundFile read = new CompoundFile(source);
            Assert.True(read.Load(saved));
            Assert.Equal(new[] { "dir" }, read.GetStreamNames("_VBA_PROJECT_CUR"));
            Assert.Equal(new[] { "ControlData", "Ctls", "Workbook" }, read.GetStreamNames(CompoundFile.RootEntryName).OrderBy(n => n, System.StringComparer.Ordinal));
        }

        [Fact]
        public void XlsxKeepsTextNumbersFormulaAndStyle()
        {
            WorkbookHost read = SaveAndOpen(PriceList("B1*C1"), ExcelSaveFlags.UseOOXMLFormat);

            WorkbookHost.Sheet sheet = read.Sheets.Single();
            Assert.Equal("Prices", sheet.Name);
            Assert.Equal("Widget", sheet.Find(0, 0).Value);
            Assert.Equal(2.5, sheet.Find(0, 1).Value);
            Assert.Equal(10.0, sheet.Find(0, 3).Value);
            Assert.Equal("B1*C1", sheet.Find(0, 3).Formula);
            ExcelXMLStyle style = read.ReadStyles[sheet.Find(0, 0).Style];
            Assert.True(style.Font.Bold);
            Assert.Equal("0.00", style.FormatCode);
        }

        [Fact]
        public void XlsKeepsTextNumbersFormulaAndStyle()
        {
            WorkbookHost read = SaveAndOpen(PriceList(ProductOfB1AndC1), ExcelSaveFlags.NoFlagsSet);

            WorkbookHost.Sheet sheet = read.Sheets.Single();
            Assert.Equal("Prices", sheet.Name);
            Assert.Equal("Widget", sheet.Find(0, 0).Value);
            Assert.Equal(2.5, sheet.Find(0, 1).Value);
            Assert.Equal(10.0, sheet.Find(0, 3).Value);
            Assert.Equal(ProductOfB1AndC1, sheet.Find(0, 3).Formula);
            JalneFenXF format = read.ReadXFs[sheet.Find(0, 0).Style];
            Assert.True(format.Font.Bold);
            Assert.Equal("0.00", format.Format);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void XlsxSavesFormatsThatGiveNoFontInTheDefaultFont(bool hasDefaultFormat)
        {
            // A host may list no format at all, or formats that set only a number format.
            WorkbookHost host = new WorkbookHost();
            if (hasDefaultFormat)
                host.Formats.Add(new ExcelXFormat { FormatID = -1, Format = "0.00" });
            else
                host.Formats.Clear();
            WorkbookHost.Sheet sheet = host.AddSheet("Plain");
            sheet[0, 0].Value = 2.5;
            sheet[0, 0].Style = hasDefaultFormat ? 1 : 0;

            WorkbookHost read = SaveAndOpen(host, ExcelSaveFlags.UseOOXMLFormat);

            Assert.Equal(2.5, read.Sheets.Single().Find(0, 0).Value);
            Assert.All(read.ReadStyles.Values, style => Assert.Equal(new Font("Arial", 10f).Name, style.Font.Name));
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat)]
        public void BothSheetsOfATwoSheetFileAreRead(ExcelSaveFlags format)
        {
            WorkbookHost host = new WorkbookHost();
            host.AddSheet("North")[1, 1].Value = "first";
            host.AddSheet("South")[2, 0].Value = 42.0;

            WorkbookHost read = SaveAndOpen(host, format);

            Assert.Equal(new[] { "North", "South" }, read.Sheets.Select(s => s.Name));
            Assert.Equal("first", read.Sheets[0].Find(1, 1).Value);
            Assert.Equal(42.0, read.Sheets[1].Find(2, 0).Value);
        }

        [Theory]
        [InlineData(ExcelSaveFlags.NoFlagsSet)]
        [InlineData(ExcelSaveFlags.UseOOXMLFormat)]
        public void CellNotesAreKept(ExcelSaveFlags format)
        {
            WorkbookHost host = new WorkbookHost();
            WorkbookHost.Sheet sheet = host.AddSheet("Notes");
            sheet[2, 1].Value = 7.0;
            sheet[2, 1].Note = "Check the total";
            sheet[5, 3].Note = "Ask Ann";

            WorkbookHost read = SaveAndOpen(host, format);

            Assert.Equal("Check the total", read.Sheets.Single().Find(2, 1).Note);
            Assert.Equal("Ask Ann", read.Sheets.Single().Find(5, 3).Note);
        }
    }
}
