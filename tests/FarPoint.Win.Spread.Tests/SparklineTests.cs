using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Xunit;

public class SparklineTests
{
    private static SheetView NewSheet()
    {
        var sheet = new SheetView();
        sheet.RowCount = 8;
        sheet.ColumnCount = 8;
        for (int r = 0; r < 8; r++)
            for (int c = 0; c < 4; c++)
                sheet.SetValue(r, c, r * 10 + c);
        return sheet;
    }

    [Fact]
    public void GroupsMadeBeforeTheSheetKeepTheirSparklines()
    {
        var sheet = NewSheet();
        var data = new[] { new SheetCellRange(sheet, 0, 0, 1, 4), new SheetCellRange(sheet, 1, 0, 1, 4) };
        var group = sheet.AddSparkline(data, new[] { new CellRange(0, 5, 1, 1), new CellRange(1, 5, 1, 1) }, SparklineType.Line, new ExcelSparklineSetting());
        Assert.Equal(2, group.Count);
        Assert.NotNull(sheet.GetSparkline(1, 5));
        var regrouped = sheet.GroupSparkline(new[] { new CellRange(0, 5, 2, 1) }, SparklineType.Column);
        Assert.Equal(2, regrouped.Count);
        Assert.NotNull(sheet.GetSparkline(0, 5));
        Assert.Equal(1, sheet.SparklineContainer.Count);
    }

    [Fact]
    public void SettingsChangedOnTheSheetReachTheGroup()
    {
        var sheet = NewSheet();
        var group = sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 1, 4), new CellRange(0, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        var model = ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Sparklines[0, 5].Group;
        var setting = (ExcelSparklineSetting)group.Setting;
        setting.ShowMarkers = true;
        setting.ManualMax = 5;
        setting.MaxAxisType = SparklineAxisMinMax.Custom;
        Assert.True(setting.ShowMarkers);
        Assert.Equal(5, model.ManualMax);
        Assert.Equal(GrapeCity.Spreadsheet.SparkScale.CustomValue, model.MaxAxisType);
        var replaced = new ExcelSparklineSetting();
        group.Setting = replaced;
        replaced.ShowHigh = true;
        Assert.True(model.ShowHigh);
        Assert.False(model.ShowMarkers);
    }
}
