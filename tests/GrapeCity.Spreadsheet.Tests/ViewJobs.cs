/*
 * Moves the active cell and edits the selection through a sheet's View, then checks the result
 * with GetActiveCell and the selection count. A moving call hands back a Command whose Undo
 * returns the active cell to where it was.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class ViewJobs
    {
        [Fact]
        public void EnterWrapsInsideTheSelectionAndUndoPutsTheCellBack()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            var view = sheet.View;
            view.AddSelection(1, 1, 2, 2, true, true);
            view.SetActiveCell(2, 1, false, false);
            view.MoveOneCell(Direction.Down, out Command move, true, true, false);
            view.GetActiveCell(out int row, out int column);
            // From the bottom of the selection's first column (2, 1), Down wraps to the top of the
            // next column (1, 2), and the one selection is kept.
            Assert.Equal((1, 2), (row, column));
            Assert.Single(view.GetSelections(false));
            move.Undo();
            view.GetActiveCell(out row, out column);
            // Undo puts the active cell back at (2, 1).
            Assert.Equal((2, 1), (row, column));
            sheet.LayoutManager.SetRowHidden(4, true);
            view.SetActiveCell(3, 0, false, true);
            view.MoveOneCell(Direction.Down, out _, true, true, false);
            view.GetActiveCell(out row, out column);
            // Row 4 is hidden, so Down from row 3 skips it and lands on row 5.
            Assert.Equal((5, 0), (row, column));
        }

        [Fact]
        public void DeselectCutsABlockAroundTheHole()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            var view = sheet.View;
            view.AddSelection(0, 0, 2, 2, true, true);
            Assert.True(view.Deselect(1, 1, 1, 1, -1, false));
            // Taking the centre cell out of the block covering rows and columns 0 to 2 leaves four
            // rectangles around the hole.
            Assert.Equal(4, view.SelectionCount);
        }
    }
}
