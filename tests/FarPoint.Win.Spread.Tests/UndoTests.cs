using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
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

    // The column resize action, like the row one, runs on the sheet alone when no view is given.
    [Fact]
    public void ColumnResizeRunsWithoutAView()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 3;
        var action = new ColumnResizeUndoAction(sheet, new[] { new ColumnWidthChangeExtents(1, 2) }, 90, false);

        Assert.True(action.PerformUndoAction(null));
        Assert.Equal(90, sheet.GetColumnWidth(2));
    }

    // The context menu's sort (behind the licence) builds a one-key sort on the active column of the selection
    // and runs it with the range sort action; the sparklines of the sorted rows keep reading their own rows.
    [Fact]
    public void MenuSortOfARangeUndoes()
    {
        var sheet = new SheetView();
        sheet.RowCount = 6;
        sheet.ColumnCount = 6;
        for (int r = 0; r < 6; r++)
            for (int c = 0; c < 4; c++)
                sheet.SetValue(r, c, r * 10.0 + c);
        sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 6, 4), new CellRange(0, 5, 6, 1), SparklineType.Line, new ExcelSparklineSetting());
        sheet.SetActiveCell(1, 1);
        sheet.AddSelection(1, 1, 4, 5);
        var sort = typeof(UndoAction).GetMethod("CreateKeySort", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { sheet, GrapeCity.Spreadsheet.SortOrder.Descending });
        var action = (UndoAction)System.Activator.CreateInstance(typeof(SheetView).Assembly.GetType("RangeSortUndoAction"), sheet, sort);

        Assert.True(action.PerformUndoAction(null));
        Assert.Equal("1 41 31 21 11 51", string.Join(" ", new[] { 0, 1, 2, 3, 4, 5 }.Select(r => sheet.GetValue(r, 1))));
        Assert.Equal(10.0, sheet.GetValue(1, 0));
        Assert.Equal(new[] { 10.0, 41, 42, 43 }, ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Sparklines[1, 5].DataRange.Values);
        Assert.True(action.Undo(null));
        Assert.Equal(11.0, sheet.GetValue(1, 1));
    }

    // The grid's auto filter covers whole columns (rows -1; made on column A, then widened to B): the menu's sort
    // of a cell of B finds it and sorts its whole columns, every row, as its drop-down does; the sort action
    // gets the range as the menu's action (behind the licence) builds it, and reads the control only at its end.
    [Fact]
    public void MenuSortOfAGridAutoFilterSortsTheFilter()
    {
        var sheet = new SheetView();
        sheet.RowCount = 5;
        sheet.ColumnCount = 3;
        for (int r = 0; r < 5; r++)
        {
            sheet.SetValue(r, 0, r + 1.0);
            sheet.SetValue(r, 1, "b" + (r + 1));
        }
        sheet.Columns[0].AllowAutoFilter = true;
        sheet.Columns[1].AllowAutoFilter = true;
        sheet.SetActiveCell(2, 1);
        sheet.AddSelection(2, 1, 1, 1);
        var sort = (GrapeCity.Spreadsheet.Sort)typeof(UndoAction).GetMethod("CreateKeySort", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { sheet, GrapeCity.Spreadsheet.SortOrder.Descending });
        var action = (UndoAction)System.Activator.CreateInstance(typeof(SheetView).Assembly.GetType("SortUndoAction2"), sheet,
            new CellRange(sort.Range.Row, sort.Range.Column, sort.Range.RowCount, sort.Range.ColumnCount), sort);

        Assert.Same(((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).AutoFilter, sort.GetSortOwner());
        Assert.Equal(-1, sort.Range.Row);
        Assert.Throws<System.NullReferenceException>(() => action.PerformUndoAction(null));
        Assert.Equal("5b5 4b4 3b3 2b2 1b1", string.Join(" ", new[] { 0, 1, 2, 3, 4 }.Select(r => sheet.GetValue(r, 0) + "" + sheet.GetValue(r, 1))));
    }

    // A whole-column formula entered and undone gives every row its old value back, the last row too.
    [Fact]
    public void ColumnFormulaUndoRestoresLastRow()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        sheet.SetValue(2, 1, 7.0);
        var action = new CellEditUndoAction(sheet, -1, 1, "1+1", true, null, null, null, null, false);

        Assert.True(action.PerformUndoAction(null));
        Assert.True(action.Undo(null));
        Assert.Equal(7.0, sheet.GetValue(2, 1));
    }

    // Undoing a clear of two separate column selections puts each saved format back once, not once per range.
    [Fact]
    public void UndoOfAClearOverTwoColumnRangesRestoresEachFormatOnce()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 4;
        Assert.True(sheet.SetConditionalFormat(-1, 0, new NamedStyle("s"), ComparisonOperator.EqualTo, "1"));
        var action = new ClearConditionalFormatUndoAction(sheet, new[] { new CellRange(-1, 0, -1, 1), new CellRange(-1, 2, -1, 1) });

        Assert.True(action.PerformUndoAction(null));
        Assert.Empty(sheet.GetConditionalFormats(-1, 0) ?? new ConditionalFormat[0]);
        Assert.True(action.Undo(null));
        Assert.Single(sheet.GetConditionalFormats(-1, 0));
    }

    // A formula given to the whole sheet and undone or redone without a view does not fail on the action it
    // builds.
    [Fact]
    public void WholeSheetFormulaEditorActionRuns()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 3;
        var action = new FormulaEditorUndoAction(sheet, -1, -1, -1, -1, "1+1");

        action.PerformUndoAction(null);
        action.Undo(null);
    }

    // An added shape undone without a view is taken off the sheet.
    [Fact]
    public void AddedShapeUndoesWithoutAView()
    {
        var sheet = new SheetView();
        var shape = new FarPoint.Win.Spread.DrawingSpace.RectangleShape();
        sheet.AddShape(shape);
        var action = new AddChildUndoAction(sheet, shape);

        Assert.True(action.Undo(null));
        Assert.DoesNotContain(shape, sheet.DrawingContainer.ContainedObjects.Cast<object>());
    }

    // A conditional formatting cleared from all its cells leaves the sheet, and undo of the clear puts it back
    // over the same cells.
    [Fact]
    public void ClearConditionalFormattingUndoRestoresTheFormatting()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 4;
        sheet.SetConditionalFormatting(0, 0, 2, 2, new DatabarConditionalFormattingRule());
        var action = new ClearConditionalFormattingUndoAction(sheet, new[] { new CellRange(0, 0, 2, 2) });

        Assert.True(action.PerformUndoAction(null));
        Assert.Empty(sheet.GetConditionalFormatting(0, 0, 4, 4) ?? new ConditionalFormatting[0]);
        Assert.True(action.Undo(null));
        var formatting = Assert.Single(sheet.GetConditionalFormatting(0, 0, 4, 4));
        Assert.IsType<DatabarConditionalFormattingRule>(formatting.Single());
        var range = formatting.Ranges.Single();
        Assert.Equal(new[] { 0, 0, 2, 2 }, new[] { range.Row, range.Column, range.RowCount, range.ColumnCount });
    }

    // A column moved out of a conditional formatting over three columns (a highlight rule) and moved back by
    // undo leaves that formatting as it was, one formatting over the same cells with the same rule and style.
    [Fact]
    public void ColumnMoveUndoRestoresConditionalFormatting()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 6;
        var rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, 5, false);
        rule.BackColor = System.Drawing.Color.Red;
        sheet.SetConditionalFormatting(0, 0, 4, 3, rule);
        var action = new ColumnMoveUndoAction(sheet, 0, 4, true);

        Assert.True(action.PerformUndoAction(null));
        Assert.True(action.Undo(null));
        var formatting = Assert.Single(sheet.GetConditionalFormatting(0, 0, 4, 6));
        var restored = Assert.IsType<UnaryComparisonConditionalFormattingRule>(formatting.Single());
        Assert.Equal(UnaryComparisonOperator.GreaterThan, restored.Operator);
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), restored.BackColor.ToArgb());
        var range = formatting.Ranges.Single();
        Assert.Equal(new[] { 0, 0, 4, 3 }, new[] { range.Row, range.Column, range.RowCount, range.ColumnCount });
    }

    // A row moved out of a conditional formatting over three rows (a color scale rule) and moved back by undo
    // gets that formatting back, with the same rule and colors.
    [Fact]
    public void RowMoveUndoRestoresConditionalFormatting()
    {
        var sheet = new SheetView();
        sheet.RowCount = 6;
        sheet.ColumnCount = 4;
        sheet.SetConditionalFormatting(0, 0, 3, 4, new TwoColorScaleConditionalFormattingRule(System.Drawing.Color.Blue, System.Drawing.Color.Yellow));
        var action = new RowMoveUndoAction(sheet, 0, 4, true);

        Assert.True(action.PerformUndoAction(null));
        Assert.True(action.Undo(null));
        var formatting = Assert.Single(sheet.GetConditionalFormatting(0, 0, 6, 4) ?? new ConditionalFormatting[0]);
        var restored = Assert.IsType<TwoColorScaleConditionalFormattingRule>(formatting.Single());
        Assert.Equal(System.Drawing.Color.Blue.ToArgb(), restored.MinValue.Color.ToArgb());
        Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), restored.MaxValue.Color.ToArgb());
        var range = formatting.Ranges.Single();
        Assert.Equal(new[] { 0, 0, 3, 4 }, new[] { range.Row, range.Column, range.RowCount, range.ColumnCount });
    }
}
