/*
 * Builds a three-row sheet named "Prices" and makes a bar chart over its cells. Checks that the
 * chart's series stay bound to cell formulas when the sheet is saved and opened again. Also checks
 * that a series field keeps its data setting through a binary save, and that an undo action can
 * duplicate a chart and then remove the copy. Finally checks that a data source with no setting
 * still writes its XML, and how sheet cell ranges combine and clone.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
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
        // The values are column B rows 1 to 3, written with absolute references, because
        // PriceSheet puts the prices in column 1; the names in column A become the category names.
        Assert.Equal("Prices!$B$1:$B$3", ((SeriesDataField)series.Values.DataSource).Formula);
        Assert.Equal("Prices!$A$1:$A$3", ((SeriesDataField)series.CategoryNames.DataSource).Formula);
    }

    // The sheet "Prices": three rows of a name and a price, the cells the charts are made over.
    private static SheetView PriceSheet()
    {
        var sheet = new SheetView();
        sheet.SheetName = "Prices";
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        string[] names = { "north", "south", "east" };
        for (int r = 0; r < names.Length; r++)
        {
            sheet.SetText(r, 0, names[r]);
            // The prices are 3.0, 4.0 and 5.0 for north, south and east.
            sheet.SetValue(r, 1, 3.0 + r);
        }
        return sheet;
    }

    [Fact]
    public void ChartOverCellsSavesAndOpensWithTheSheet()
    {
        var sheet = PriceSheet();

        // CellRange(0, 0, 3, 2) covers all three rows and both columns, so the chart's one series
        // takes its names from column A and its values from column B.
        SpreadChart chart = sheet.AddChart(new CellRange(0, 0, 3, 2), typeof(BarSeries), 200, 150, 10, 10);
        Assert.Same(chart, Assert.Single(sheet.Charts));
        AssertBoundToCells(chart);

        var stream = new MemoryStream();
        // Save must report success, and the stream is rewound so that Open reads from its start.
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;
        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        // The opened sheet has exactly one chart, with the same formulas, so the cell binding is
        // carried in the saved data.
        AssertBoundToCells((SpreadChart)Assert.Single(opened.Charts));
    }

    [Fact]
    public void AFieldKeepsItsDataSettingThroughABinarySave()
    {
        var setting = new ChartDataSetting { EmptyValueStyle = EmptyValueStyle.Gaps, ShowHiddenData = true };
        var field = new SeriesDataField(null, "Values", "Prices!$B$1:$B$3", SegmentDataType.Number, setting);
        // A BinaryFormatter round trip; the gap style and the hidden-data flag given to the
        // constructor must both come back on the opened field.
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, field);
        stream.Position = 0;
        var opened = (SeriesDataField)formatter.Deserialize(stream);
        Assert.Equal(EmptyValueStyle.Gaps, opened.DataSetting.EmptyValueStyle);
        Assert.True(opened.DataSetting.ShowHiddenData);
    }

    // A chart duplicated on a sheet that no control shows.
    [Fact]
    public void AChartIsDuplicatedAndUndoneOnASheetWithoutAControl()
    {
        var sheet = PriceSheet();
        SpreadChart chart = sheet.AddChart(new CellRange(0, 0, 3, 2), typeof(BarSeries), 200, 150, 10, 10);

        // PerformUndoAction adds a second chart to the sheet, and Undo takes the count back to
        // one; null is passed where no control exists.
        var action = new SpreadChartUndoAction(sheet, chart, new Rectangle(40, 40, 200, 150));
        Assert.True(action.PerformUndoAction(null));
        Assert.Equal(2, sheet.Charts.Count);
        Assert.True(action.Undo(null));
        Assert.Single(sheet.Charts);
    }

    // A chart data source made without a data setting (the setting is optional).
    [Fact]
    public void ASourceMadeWithoutASettingWritesItsXml()
    {
        var field = new SeriesDataField(null, "Values", "Prices!$B$1:$B$3", SegmentDataType.Number);
        // The single field is the source's only field, and every other argument is null.
        var source = new SeriesDataSource(null, null, null, new[] { field });

        var text = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            ((IXmlSerializable)source).WriteXml(writer);
        }
        // No setting was passed, yet the written XML must still include emptyValueStyle.
        Assert.Contains("emptyValueStyle", text.ToString());
    }

    // Chart ranges of whole columns, and ranges that hold only a sheet name.
    [Fact]
    public void CombiningWholeColumnsLeavesTheFirstRangeAsItIs()
    {
        var sheet = new SheetView();
        sheet.RowCount = 5;
        sheet.ColumnCount = 4;
        // A row and row count of -1 mark whole columns: the first range covers column 0 and the
        // second covers column 1.
        var first = new SheetCellRange(sheet, -1, 0, -1, 1);
        var second = new SheetCellRange(sheet, -1, 1, -1, 1);

        // The result spans columns 0 and 1 (count 2) and keeps row -1, while first keeps its own
        // -1 values, so Combine hands back a new range.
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
        // This range holds only a sheet name and no SheetView; the clone must keep "Prices" and
        // compare equal with ==.
        var range = new SheetCellRange("Prices", 0, 1, 3, 1);
        SheetCellRange copy = range.Clone();
        Assert.Equal("Prices", copy.SheetName);
        Assert.True(copy == range);
    }
}
