using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Cells deleted and inserted with the cells around them moving, as the context menu's Insert and Delete do.</summary>
    public class InsertDeleteCellsJobs
    {
        [Fact]
        public void CellsMoveUpAndDownWithTheFormulasNamingThem()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(0, 0, new object[,] { { 1.0, 10.0 }, { 2.0, 20.0 }, { 3.0, 30.0 } });
            sheet.SetFormula(0, 3, "=A3+B3");
            sheet.View.AddSelection(1, 0, 1, 0, true, true);   // A2

            var delete = DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.ShiftUp);
            Assert.True(delete.Execute().Success);
            Assert.Equal(3.0, sheet.GetValue(1, 0));             // A3 moved up to A2
            Assert.Equal(20.0, sheet.GetValue(1, 1));            // column B stays
            Assert.Equal("=A2+B3", sheet.GetFormula(0, 3));
            Assert.Equal(33.0, sheet.GetValue(0, 3));

            delete.Undo();
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Equal("=A3+B3", sheet.GetFormula(0, 3));

            InsertShiftDirection? direction = null;
            Assert.True(ClipboardInsertCommand.CanExecute(sheet, out _, ref direction));
            Assert.Null(direction);                              // a block: the user is asked
            var insert = ClipboardInsertCommand.InsertCells(sheet, (s, e) => e.Result = InsertShiftDirection.Down);
            Assert.True(insert.Execute().Success);
            Assert.Null(sheet.GetValue(1, 0));
            Assert.Equal(3.0, sheet.GetValue(3, 0));
            Assert.Equal("=A4+B3", sheet.GetFormula(0, 3));
            insert.Undo();
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Null(sheet.GetValue(3, 0));
        }

        [Fact]
        public void AProtectedSheetInsertsAndDeletesWholeRowsOnlyWhereItsProtectionAllows()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(2, 0, "moved");
            sheet.View.AddSelection(1, 0, 1, sheet.ColumnCount - 1, true, true);   // row 2
            sheet.Protect(WorksheetLocks.All & ~WorksheetLocks.InsertRows, null);

            InsertShiftDirection? insertDirection = null;
            Assert.True(ClipboardInsertCommand.CanExecute(sheet, out _, ref insertDirection));
            Assert.Equal(InsertShiftDirection.EntireRow, insertDirection);
            Assert.True(ClipboardInsertCommand.InsertRows(sheet).Execute().Success);
            Assert.Equal("moved", sheet.GetValue(3, 0));
            DeleteShiftDirection? deleteDirection = null;
            Assert.False(DeleteCellsRangeCommand.CanExecute(sheet, out _, ref deleteDirection));
            Assert.False(DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.EntireRow).Execute().Success);
            Assert.False(ClipboardInsertCommand.InsertColumns(sheet).Execute().Success);
        }
    }
}
