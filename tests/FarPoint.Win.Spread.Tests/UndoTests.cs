using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using Xunit;

public class UndoTests
{
    // The undo manager belongs to the control's view (behind the licence); the row resize action runs on
    // the sheet alone when no view is given, as the manager runs it: perform, undo, perform again (redo).
    [Fact]
    public void RowResizeUndoesAndRedoes()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 3;
        var action = new RowResizeUndoAction(sheet, new[] { new RowHeightChangeExtents(1, 2) }, 44, false);

        Assert.True(action.PerformUndoAction(null));
        Assert.Equal(44, sheet.GetRowHeight(1));
        Assert.True(action.Undo(null));
        Assert.Equal(20, sheet.GetRowHeight(1));
        Assert.Equal(20, sheet.GetRowHeight(2));
        Assert.True(action.PerformUndoAction(null));
        Assert.Equal(44, sheet.GetRowHeight(2));
    }
}
