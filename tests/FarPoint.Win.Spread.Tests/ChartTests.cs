using System.IO;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Xunit;

public class ChartTests
{
    // The series read their values through the control that shows the sheet (SeriesDataField.Spread),
    // which refuses without a licence: a sheet on its own checks the cells its series are bound to.
    private static void AssertBoundToCells(SpreadChart chart)
    {
        var series = (BarSeries)Assert.Single(chart.Model.PlotAreas[0].Series);
        Assert.Equal("Prices!$B$1:$B$3", ((SeriesDataField)series.Values.DataSource).Formula);
        Assert.Equal("Prices!$A$1:$A$3", ((SeriesDataField)series.CategoryNames.DataSource).Formula);
    }

    [Fact]
    public void ChartOverCellsSavesAndOpensWithTheSheet()
    {
        var sheet = new SheetView();
        sheet.SheetName = "Prices";
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        string[] names = { "north", "south", "east" };
        for (int r = 0; r < names.Length; r++)
        {
            sheet.SetText(r, 0, names[r]);
            sheet.SetValue(r, 1, 3.0 + r);
        }

        SpreadChart chart = sheet.AddChart(new CellRange(0, 0, 3, 2), typeof(BarSeries), 200, 150, 10, 10);
        Assert.Same(chart, Assert.Single(sheet.Charts));
        AssertBoundToCells(chart);

        var stream = new MemoryStream();
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;
        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        AssertBoundToCells((SpreadChart)Assert.Single(opened.Charts));
    }

    [Fact]
    public void AFieldKeepsItsDataSettingThroughABinarySave()
    {
        var setting = new ChartDataSetting { EmptyValueStyle = EmptyValueStyle.Gaps, ShowHiddenData = true };
        var field = new SeriesDataField(null, "Values", "Prices!$B$1:$B$3", SegmentDataType.Number, setting);
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, field);
        stream.Position = 0;
        var opened = (SeriesDataField)formatter.Deserialize(stream);
        Assert.Equal(EmptyValueStyle.Gaps, opened.DataSetting.EmptyValueStyle);
        Assert.True(opened.DataSetting.ShowHiddenData);
    }
}
