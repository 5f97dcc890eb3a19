using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Xunit;

/// <summary>A chart duplicated on a sheet that no control shows.</summary>
public class ChartDuplicateTests
{
    [Fact]
    public void AChartIsDuplicatedAndUndoneOnASheetWithoutAControl()
    {
        var sheet = new SheetView();
        sheet.SheetName = "Prices";
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        for (int r = 0; r < 3; r++)
        {
            sheet.SetText(r, 0, "n" + r);
            sheet.SetValue(r, 1, 3.0 + r);
        }
        SpreadChart chart = sheet.AddChart(new CellRange(0, 0, 3, 2), typeof(BarSeries), 200, 150, 10, 10);

        var action = new SpreadChartUndoAction(sheet, chart, new Rectangle(40, 40, 200, 150));
        Assert.True(action.PerformUndoAction(null));
        Assert.Equal(2, sheet.Charts.Count);
        Assert.True(action.Undo(null));
        Assert.Single(sheet.Charts);
    }
}
