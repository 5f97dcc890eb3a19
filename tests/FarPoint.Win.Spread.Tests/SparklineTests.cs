/*
 * Tests of the grid sheet's sparkline calls (add, group, ungroup, copy, move, paste, settings,
 * serialization) that check each result through the sheet's model worksheet, whose sparkline at a
 * cell exposes its group, settings and the values its data range reads. Every test starts from the
 * same filled sheet, so an expected list of values shows which sheet row a sparkline's data
 * reference points at.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Xunit;

public class SparklineTests
{
    /// <summary>
    /// Builds an 8 by 8 sheet whose columns A to D hold row*10+column, e.g. row 2 holds 20, 21, 22,
    /// 23, while columns E to H stay empty to hold sparklines.
    /// </summary>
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
        // Two sparklines in F1 and F2, each reading its own row's A:D cells, made as one group.
        var data = new[] { new SheetCellRange(sheet, 0, 0, 1, 4), new SheetCellRange(sheet, 1, 0, 1, 4) };
        var group = sheet.AddSparkline(data, new[] { new CellRange(0, 5, 1, 1), new CellRange(1, 5, 1, 1) }, SparklineType.Line, new ExcelSparklineSetting());
        Assert.Equal(2, group.Count);
        Assert.NotNull(sheet.GetSparkline(1, 5));
        // Regrouping F1:F2 as a column type keeps both sparklines and leaves a single group in the
        // container.
        var regrouped = sheet.GroupSparkline(new[] { new CellRange(0, 5, 2, 1) }, SparklineType.Column);
        Assert.Equal(2, regrouped.Count);
        Assert.NotNull(sheet.GetSparkline(0, 5));
        Assert.Equal(1, sheet.SparklineContainer.Count);
    }

    [Fact]
    public void GroupingASingleSparklineKeepsIt()
    {
        var sheet = NewSheet();
        sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 1, 4), new CellRange(0, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        // A range of one cell still returns a group of one instead of dropping the sparkline.
        var regrouped = sheet.GroupSparkline(new[] { new CellRange(0, 5, 1, 1) }, SparklineType.Column);
        Assert.NotNull(regrouped);
        Assert.Equal(1, regrouped.Count);
        Assert.NotNull(sheet.GetSparkline(0, 5));
    }

    [Fact]
    public void SettingsChangedOnTheSheetReachTheGroup()
    {
        var sheet = NewSheet();
        var group = sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 1, 4), new CellRange(0, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        // The model's group for F1 is fetched once, so the asserts below show that edits to the
        // grid's setting object are passed on to it.
        var model = ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Sparklines[0, 5].Group;
        var setting = (ExcelSparklineSetting)group.Setting;
        setting.ShowMarkers = true;
        setting.ManualMax = 5;
        setting.MaxAxisType = SparklineAxisMinMax.Custom;
        Assert.True(setting.ShowMarkers);
        // A custom maximum type on the setting maps to the model's CustomValue scale.
        Assert.Equal(5, model.ManualMax);
        Assert.Equal(GrapeCity.Spreadsheet.SparkScale.CustomValue, model.MaxAxisType);
        // After a new setting object replaces the old one, its edits reach the model and the old
        // ShowMarkers value no longer shows.
        var replaced = new ExcelSparklineSetting();
        group.Setting = replaced;
        replaced.ShowHigh = true;
        Assert.True(model.ShowHigh);
        Assert.False(model.ShowMarkers);
    }

    /// <summary>
    /// Reads the model sparkline at a row and column of the sheet's worksheet.
    /// </summary>
    private static GrapeCity.Spreadsheet.Sparkline Model(SheetView sheet, int row, int column)
    {
        return ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Sparklines[row, column];
    }

    [Fact]
    public void HiddenDataIsLeftOutUnlessTheGroupShowsIt()
    {
        var sheet = NewSheet();
        var group = sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 1, 4), new CellRange(0, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        // With column B hidden, row 0 reads 0, 2, 3; with DisplayHidden set it reads all four
        // cells again.
        sheet.Columns[1].Visible = false;
        Assert.Equal(new[] { 0.0, 2, 3 }, Model(sheet, 0, 5).DataRange.Values);
        ((ExcelSparklineSetting)group.Setting).DisplayHidden = true;
        Assert.Equal(4, Model(sheet, 0, 5).DataRange.Values.Length);
    }

    [Fact]
    public void CopiedSparklinesReadTheCellsBesideThemAndUngroupedOnesAndCopiesOnAnotherSheetKeepTheDates()
    {
        var sheet = NewSheet();
        // The date axis reads A8:D8, which holds 70 to 73, while F1:F2 read rows 1 and 2.
        var setting = new ExcelSparklineSetting { DateAxis = true };
        setting.Formula = "A8:D8";
        sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 2, 4), new CellRange(0, 5, 2, 1), SparklineType.Line, setting);
        // Copying F1 to F3 moves its data reference with it, so the copy reads row 3 (20 to 23)
        // and F1 keeps row 1.
        sheet.CopyRange(0, 5, 2, 5, 1, 1, false);
        Assert.Equal(new[] { 20.0, 21, 22, 23 }, Model(sheet, 2, 5).DataRange.Values);
        Assert.Equal(new[] { 0.0, 1, 2, 3 }, Model(sheet, 0, 5).DataRange.Values);
        // Setting F1's sparkline on the empty F5 makes it read its own row, 40 to 43.
        sheet.Cells[4, 5].Sparkline = sheet.Cells[0, 5].Sparkline;
        Assert.Equal(new[] { 40.0, 41, 42, 43 }, Model(sheet, 4, 5).DataRange.Values);
        // Moving F5 to F7 shifts the reference again, to 60 to 63.
        sheet.MoveRange(4, 5, 6, 5, 1, 1, false);
        Assert.Equal(new[] { 60.0, 61, 62, 63 }, Model(sheet, 6, 5).DataRange.Values);
        // After ungrouping, F1 and F2 have separate groups, yet F2 keeps the group's date range
        // A8:D8.
        sheet.UngroupSparkline(new CellRange(0, 5, 2, 1));
        Assert.NotSame(Model(sheet, 0, 5).Group, Model(sheet, 1, 5).Group);
        Assert.Equal(new[] { 70.0, 71, 72, 73 }, Model(sheet, 1, 5).Group.DateRange.Values);
        // Copied and pasted on another sheet (the grid's rich clipboard), the dates are still the first sheet's.
        var worksheet = (GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet();
        // A second sheet in the same workbook, wrapped in a grid sheet view, to paste into.
        var other = new SheetView(worksheet.Workbook.Worksheets.Add("Other"));
        worksheet.Cells[0, 5].Copy(false, false);
        Assert.True(GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.Paste(other.AsWorksheet(), GrapeCity.Spreadsheet.ManipulationOptions.All).Execute().Success);
        Assert.Equal(new[] { 70.0, 71, 72, 73 }, Model(other, 0, 0).Group.DateRange.Values);
        // Its data (A1:D1 beside F1) would start left of column A at A1 or at E1: no cells, as a formula's reference moved there.
        Assert.Equal("#REF!", Model(other, 0, 0).DataRange.Formula);
        // Copying F1 one column left to E1 would move A1:D1 off the left edge as well.
        sheet.CopyRange(0, 5, 0, 4, 1, 1, false);
        Assert.Equal("#REF!", Model(sheet, 0, 4).DataRange.Formula);
    }

    [Fact]
    public void RelativeDataInR1C1ReadsTheCellsItNames()
    {
        var sheet = NewSheet();
        // In R1C1 style the data range of row 4 at F6 must still resolve to row 4's values, 30 to
        // 33.
        sheet.ReferenceStyle = ReferenceStyle.R1C1;
        sheet.AddSparkline(new SheetCellRange(sheet, 3, 0, 1, 4), new CellRange(5, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        Assert.Equal(new[] { 30.0, 31, 32, 33 }, Model(sheet, 5, 5).DataRange.Values);
    }

    [Fact]
    public void DataOfAnotherSheetIsFoundThroughTheWorkbook()
    {
        var sheet = NewSheet();
        var book = ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Workbook;
        // The data sheet's C1 holds 7, which is the third value of the Data!A1:D1 range read by
        // F2.
        var data = new SheetView(book.Worksheets.Add("Data"));
        data.SetValue(0, 2, 7.0);
        sheet.AddSparkline("Data!A1:D1", "F2", SparklineType.Line, new ExcelSparklineSetting());
        Assert.Equal(7.0, Model(sheet, 1, 5).DataRange.Values[2]);
    }

    [Fact]
    public void ASparklineOfAnotherGroupSetOnACellWithASparklineReplacesItsData()
    {
        var sheet = NewSheet();
        sheet.AddSparkline(new SheetCellRange(sheet, 0, 0, 1, 4), new CellRange(0, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        sheet.AddSparkline(new SheetCellRange(sheet, 1, 0, 1, 4), new CellRange(1, 5, 1, 1), SparklineType.Line, new ExcelSparklineSetting());
        Assert.Equal(new[] { 10.0, 11, 12, 13 }, Model(sheet, 1, 5).DataRange.Values);
        // F2 already holds a sparkline of its own group; after taking F1's it reads row 1 (0 to
        // 3), not the row-2 values it read before.
        sheet.Cells[1, 5].Sparkline = sheet.Cells[0, 5].Sparkline;
        Assert.Equal(new[] { 0.0, 1, 2, 3 }, Model(sheet, 1, 5).DataRange.Values);
        // The sparkline copied from stays where it was.
        Assert.Equal(new[] { 0.0, 1, 2, 3 }, Model(sheet, 0, 5).DataRange.Values);
    }

    [Fact]
    public void AContainerWithoutASheetRemovesAndClearsItsGroups()
    {
        // A sheet's container loaded on its own (deserialized) has no sheet.
        var sheet = NewSheet();
        sheet.AddSparkline(new[] { new SheetCellRange(sheet, 0, 0, 1, 4) }, new[] { new CellRange(0, 5, 1, 1) }, SparklineType.Line, new ExcelSparklineSetting());
        sheet.AddSparkline(new[] { new SheetCellRange(sheet, 1, 0, 1, 4) }, new[] { new CellRange(1, 5, 1, 1) }, SparklineType.Column, new ExcelSparklineSetting());
        // Round-trips the container through binary serialization so the copy is detached from the
        // sheet.
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var stream = new System.IO.MemoryStream();
        formatter.Serialize(stream, sheet.SparklineContainer);
        stream.Position = 0;
        var container = (DefaultSparklineContainer)formatter.Deserialize(stream);
        Assert.Equal(2, container.Count);
        // Remove reports success and the count drops by one; Clear then empties the container.
        Assert.True(container.Remove(container[0]));
        Assert.Equal(1, container.Count);
        container.Clear();
        Assert.Equal(0, container.Count);
    }
}
