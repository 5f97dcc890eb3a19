/*
 * Builds pivot tables over small sheet tables and checks the cells they write: sums by row and
 * column fields, page-field filtering, hidden items and sorting, and the command objects that add
 * fields, sort and filter. Each change to a field is applied straight to the sheet, so the checks
 * read cells right after setting properties or running commands.
 */
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>A pivot table over a small table, built as the pivot table sample program builds it.</summary>
    public class PivotJobs
    {
        [Fact]
        public void PivotSummarisesATableByRowAndColumnFields()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            // Quantities are written as ints, but the summed cells are compared with doubles.
            worksheet.SetValue(0, 0, new object[,]
            {
                { "Region", "Category", "Quantity" },
                { "East", "Breads", 10 },
                { "East", "Beverages", 4 },
                { "West", "Breads", 7 },
                { "East", "Breads", 1 },
            });
            ITable table = worksheet.Tables.Add(0, 0, 5, 3);
            IPivotCache cache = workbook.PivotCaches.Create(table);
            IPivotTable pivot = cache.CreatePivotTable(worksheet.Cells["E1"]);
            IPivotFields fields = pivot.PivotFields;
            pivot.AddDataField(fields["Quantity"], "Sum of quantity", ConsolidationFunction.Sum);
            fields["Region"].Orientation = PivotFieldOrientation.Row;
            fields["Category"].Orientation = PivotFieldOrientation.Column;
            pivot.TableStyle = workbook.TableStyles[BuiltInPivotStyles.PivotStyleLight18];

            // E1: caption, F1: "Column Labels"; row 2 holds the labels; rows 3-4 the regions; row 5 the totals.
            Assert.Equal("Sum of quantity", worksheet.Cells["E1"].Value);
            Assert.Equal("Beverages", worksheet.Cells["F2"].Value);
            Assert.Equal("Breads", worksheet.Cells["G2"].Value);
            Assert.Equal("East", worksheet.Cells["E3"].Value);
            // East Breads is 10 + 1 = 11 in G3, and East's row total is 11 + 4 = 15 in H3, the
            // grand total column.
            Assert.Equal(11.0, worksheet.Cells["G3"].Value);
            Assert.Equal(15.0, worksheet.Cells["H3"].Value);
            // No West Beverages record exists, so that cell stays empty.
            Assert.Null(worksheet.Cells["F4"].Value);
            Assert.Equal("Grand Total", worksheet.Cells["E5"].Value);
            // The grand total is 10 + 4 + 7 + 1 = 22.
            Assert.Equal(22.0, worksheet.Cells["H5"].Value);
            Assert.Equal("PivotStyleLight18", pivot.TableStyle.Name);
        }

        [Fact]
        public void PageFieldFiltersTheRecords()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            worksheet.SetValue(0, 0, new object[,] { { "Day", "City", "Qty" }, { "Mon", "A", 1 }, { "Tue", "A", 2 }, { "Mon", "B", 4 } });
            var pivot = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 4, 3)).CreatePivotTable(worksheet.Cells["E1"]);
            pivot.AddDataField(pivot.PivotFields["Qty"], "Total", ConsolidationFunction.Sum);
            pivot.PivotFields["City"].Orientation = PivotFieldOrientation.Row;
            pivot.PivotFields["Day"].Orientation = PivotFieldOrientation.Page;
            pivot.PivotFields["Day"].CurrentPage = "Mon";

            // E1: page field; E3: label row; E4/E5: cities; E6: grand total.
            Assert.Equal("Mon", worksheet.Cells["F1"].Value);
            // Only Monday records count. A has 1, and the total is 1 + 4 = 5.
            Assert.Equal(1.0, worksheet.Cells["F4"].Value);
            Assert.Equal(5.0, worksheet.Cells["F6"].Value);
        }
    
        [Fact]
        public void HiddenItemsDescendingOrderAndCellRoles()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            worksheet.SetValue(0, 0, new object[,] { { "City", "Qty" }, { "A", 1 }, { "B", 2 }, { "C", 4 } });
            var pivot = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 4, 2)).CreatePivotTable(worksheet.Cells["E1"]);
            pivot.AddDataField(pivot.PivotFields["Qty"], "Total", ConsolidationFunction.Sum);
            var city = pivot.PivotFields["City"];
            city.Orientation = PivotFieldOrientation.Row;
            // Hiding B and sorting in descending order leave C, then A.
            city.PivotItems["B"].Visible = false;
            city.AutoSort(FieldSortType.Descending, null);

            // E1: label row; E2: C, E3: A; E4: grand total without B.
            Assert.Equal("C", worksheet.Cells["E2"].Value);
            Assert.Equal("A", worksheet.Cells["E3"].Value);
            // The grand total of 4 + 1 = 5 leaves out B's 2.
            Assert.Equal(5.0, worksheet.Cells["F4"].Value);
            Assert.Equal(1, city.HiddenItems.Count);
            Assert.Equal(0, city.Index);
            Assert.Same(city, pivot.RowFields[0]);
            // F2 is a value cell, and its row item is C.
            var cell = worksheet.Cells["F2"].PivotCell;
            Assert.Equal(GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value, cell.PivotCellType);
            Assert.Equal("C", cell.RowItems[0].Name);
            Assert.Equal("C", worksheet.Cells["E2"].PivotItem.Name);
            pivot.ColumnGrand = false;
            // Turning ColumnGrand off removes the grand total row.
            Assert.Null(worksheet.Cells["F4"].Value);
        }
    
        [Fact]
        public void PivotCommandsPlaceSortFilterAndUndo()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            worksheet.SetValue(0, 0, new object[,] { { "City", "Qty" }, { "A", 1 }, { "B", 5 }, { "C", 3 }, { "A", 1 } });
            var pivot = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 5, 2)).CreatePivotTable(worksheet.Cells["E1"]);
            // Field 0 (City) goes to the row area at position 0. The data field is then named "Sum
            // of Qty" by default.
            var add = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.AddField(pivot, 0, PivotFieldOrientation.Row, 0);
            Assert.True(add.Execute().Success);
            GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.AddField(pivot, 1, PivotFieldOrientation.Data, 0).Execute();
            Assert.Equal("Sum of Qty", pivot.DataFields[0].Name);
            Assert.Equal("A", worksheet.Cells["E2"].Value);
            // The sort is descending by the data values. The sums are A=2, B=5 and C=3, so the
            // order becomes B, C, A.
            var sort = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.SortField(pivot, 0, FieldSortType.Descending, 1, SortType.Value);
            sort.Execute();
            Assert.Equal("B", worksheet.Cells["E2"].Value);
            Assert.Equal("C", worksheet.Cells["E3"].Value);
            // Keeping the top 1 by value leaves B alone, followed by the grand total.
            var top = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Filter(pivot, 0, PivotFilterType.TopCount, 1.0, null, 1, false);
            top.Execute();
            Assert.Equal("B", worksheet.Cells["E2"].Value);
            Assert.Equal("Grand Total", worksheet.Cells["E3"].Value);
            // The undos run in reverse order. The top filter is removed first, then the sort,
            // which brings back label order starting at A.
            top.Undo();
            Assert.Equal("C", worksheet.Cells["E3"].Value);
            sort.Undo();
            Assert.Equal("A", worksheet.Cells["E2"].Value);
        }

        [Fact]
        public void FieldFiltersStayOnTheFieldApplyOnRefreshAndClearOneByOne()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            worksheet.SetValue(0, 0, new object[,] { { "City", "Qty" }, { "A", 1 }, { "B", 5 }, { "C", 3 }, { "A", 1 } });
            var cache = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 5, 2));
            var pivot = cache.CreatePivotTable(worksheet.Cells["E1"]);
            PivotTableCommand.AddField(pivot, 0, PivotFieldOrientation.Row, 0).Execute();
            PivotTableCommand.AddField(pivot, 1, PivotFieldOrientation.Data, 0).Execute();
            var city = pivot.PivotFields[0];
            var hideC = new IndexBitmap();
            // Bit 2 is the third item, C. This manual choice is not counted among PivotFilters.
            hideC.Set(2);
            PivotTableCommand.Filter(pivot, 0, hideC).Execute();                       // the user's own choice: no C

            PivotTableCommand.Filter(pivot, 0, PivotFilterType.CaptionBeginsWith, "B", null).Execute();
            Assert.Equal(1, city.PivotFilters.Count);
            Assert.Equal(PivotFilterType.CaptionBeginsWith, city.PivotFilters[0].FilterType);
            Assert.Equal("B", city.PivotFilters[0].Value1);
            // The last A record becomes Z. After refresh, Z is a new item that the "B" label
            // filter keeps out.
            worksheet.SetValue(4, 0, "Z");
            cache.Refresh();                                                            // a new item the label filter leaves out
            Assert.Equal("B", worksheet.Cells["E2"].Value);
            Assert.Equal("Grand Total", worksheet.Cells["E3"].Value);

            // A value filter (sum of data field 1 at least 1) is added next to the label filter,
            // not in its place.
            PivotTableCommand.Filter(pivot, 0, PivotFilterType.ManualGreaterThanOrEqual, 1.0, null, 1).Execute();
            Assert.Equal(2, city.PivotFilters.Count);
            var label = city.PivotFilters[0];
            Assert.Equal(1.0, ((IFilters)city.PivotFilters[1].AutoFilter)[0].Criteria1);
            // Only the label filter is cleared. A (now 1), B (5) and Z (1) all pass the value
            // filter, and C stays hidden by the manual choice.
            var clearLabel = PivotTableCommand.ClearFilters(pivot, 0, label);
            clearLabel.Execute();
            Assert.Equal(1, city.PivotFilters.Count);
            Assert.Equal(PivotFilterType.ManualGreaterThanOrEqual, city.PivotFilters[0].FilterType);
            Assert.Equal(new object[] { "A", "B", "Z", "Grand Total" }, new[] { worksheet.Cells["E2"].Value, worksheet.Cells["E3"].Value, worksheet.Cells["E4"].Value, worksheet.Cells["E5"].Value });

            // Passing null clears every filter and also the manual hidden items, so C returns.
            PivotTableCommand.ClearFilters(pivot, 0, null).Execute();
            Assert.Equal(0, city.PivotFilters.Count);
            Assert.Equal(0, city.HiddenItems.Count);
            Assert.Equal("C", worksheet.Cells["E4"].Value);
            // Undoing the earlier clear brings back the filters it had seen, two in all.
            clearLabel.Undo();
            Assert.Equal(2, city.PivotFilters.Count);
        }
    }
}
