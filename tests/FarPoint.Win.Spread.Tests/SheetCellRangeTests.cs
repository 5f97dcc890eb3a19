using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using Xunit;

/// <summary>Chart ranges of whole columns, and ranges that hold only a sheet name.</summary>
public class SheetCellRangeTests
{
    [Fact]
    public void CombiningWholeColumnsLeavesTheFirstRangeAsItIs()
    {
        var sheet = new SheetView();
        sheet.RowCount = 5;
        sheet.ColumnCount = 4;
        var first = new SheetCellRange(sheet, -1, 0, -1, 1);
        var second = new SheetCellRange(sheet, -1, 1, -1, 1);

        SheetCellRange combined = first.Combine(second);
        Assert.NotNull(combined);
        Assert.Equal(-1, combined.Row);
        Assert.Equal(0, combined.Column);
        Assert.Equal(2, combined.ColumnCount);
        Assert.Equal(-1, first.Row);
        Assert.Equal(-1, first.RowCount);
    }

    [Fact]
    public void ACopyOfARangeWithOnlyASheetNameKeepsTheName()
    {
        var range = new SheetCellRange("Prices", 0, 1, 3, 1);
        SheetCellRange copy = range.Clone();
        Assert.Equal("Prices", copy.SheetName);
        Assert.True(copy == range);
    }
}
