using FarPoint.Win.Spread;
using Xunit;

/// <summary>The Win grid finding a cell by its tag after the rows are sorted.</summary>
public class CellTagTests
{
    [Fact]
    public void ATaggedCellIsFoundAtItsRowAfterASort()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        for (int row = 0; row < 3; row++)
            sheet.SetValue(row, 0, 3 - row);
        sheet.Cells[0, 1].Tag = "total";

        Assert.True(sheet.SortRows(0, true, false));
        Cell cell = sheet.Cells["total"];
        Assert.NotNull(cell);
        Assert.Equal(2, cell.Row.Index);
        Assert.Equal("total", cell.Tag);
    }
}
