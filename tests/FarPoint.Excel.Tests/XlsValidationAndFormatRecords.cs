using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// Records of a .xls file that the binary writer writes and the binary reader reads back: a
    /// list of no items in a data validation and the reading order of a cell format; and the copy of
    /// a cell border.
    /// </summary>
    public class XlsValidationAndFormatRecords
    {
        /// <summary>A host that gives one list for its cells and keeps the lists it reads, by cell.</summary>
        private class ListHost : WorkbookHost, JalneFenBiffWrite2, JalneFenBiffRead
        {
            public string[] Items;
            public int[] Range;
            public Dictionary<Point, string[]> ReadLists = new Dictionary<Point, string[]>();

            bool JalneFenBiffWrite2.ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes) { return true; }

            void JalneFenBiffWrite2.ExcelGetValidationData(int sheetIndex, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable)
            {
                if (Items == null)
                    return;
                items.Add(Items);
                rows.Add(new ArrayList { new object[] { Range[0], Range[1] } });
                columns.Add(new ArrayList { new object[] { Range[2], Range[3] } });
                editable.Add(false);
            }

            void JalneFenBiffRead.ExcelSetValidationData(int validationSheet, int inputSheet, ArrayList inputRanges, string[] items, ArrayList validationRanges)
            {
                object[] cell = (object[])validationRanges[0];
                ReadLists[new Point((int)cell[2], (int)cell[0])] = items;
            }
        }

        [Fact]
        public void AListOfNoItemsKeepsItsCells()
        {
            // The empty list text takes a one-byte length in the DV record like any other.
            ListHost host = new ListHost { Items = new string[0], Range = new[] { 3, 4, 2, 2 } };
            host.AddSheet("Plan")[0, 0].Value = "Item";

            ListHost read = WorkbookJobs.SaveAndOpen(host, ExcelSaveFlags.NoFlagsSet);

            Assert.Equal(new[] { new Point(2, 3), new Point(2, 4) }, read.ReadLists.Keys.OrderBy(p => p.Y));
            Assert.All(read.ReadLists.Values, items => Assert.Equal(new[] { "" }, items));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void TheReadingOrderOfACellFormatIsKept(byte readingOrder)
        {
            // 1 is left to right and 2 right to left, as in the reading order of an .xlsx file.
            WorkbookHost host = new WorkbookHost();
            host.Formats.Add(new ExcelXFormat { Font = new Font("Arial", 10f), ReadingOrder = readingOrder });
            WorkbookHost.Sheet sheet = host.AddSheet("Text");
            sheet[0, 0].Value = "abc";
            sheet[0, 0].Style = 0;

            WorkbookHost read = WorkbookJobs.SaveAndOpen(host, ExcelSaveFlags.NoFlagsSet);

            Assert.Equal(readingOrder, read.ReadXFs[read.Sheets.Single().Find(0, 0).Style].ReadingOrder);
        }

        [Fact]
        public void ACopiedCellBorderKeepsItsUnsetSidesUnset()
        {
            Border border = new Border();
            border.Top.Style = 1;

            Border copy = (Border)border.Clone();

            Assert.True(copy.Top.IsSet);
            Assert.False(copy.Left.IsSet);
            Assert.False(copy.Right.IsSet);
            Assert.False(copy.Bottom.IsSet);
            Assert.False(copy.Diagonal.IsSet);
        }
    }
}
