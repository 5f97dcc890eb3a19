using System.IO;
using System.Text;
using FarPoint.Win.Spread;
using Xunit;

public class FileTests
{
    private static SheetView FilledSheet()
    {
        var sheet = new SheetView();
        sheet.RowCount = 2;
        sheet.ColumnCount = 2;
        sheet.SetText(0, 0, "north");
        sheet.SetValue(1, 1, 42);
        return sheet;
    }

    [Fact]
    public void SheetXmlSavesAndOpens()
    {
        var stream = new MemoryStream();
        Assert.True(FilledSheet().Save(stream, false));
        stream.Position = 0;

        var opened = new SheetView();
        Assert.True(opened.Open(stream));
        Assert.Equal("north", opened.GetText(0, 0));
        Assert.Equal(42.0, System.Convert.ToDouble(opened.GetValue(1, 1)));
    }

    [Fact(Skip = "not yet: the Excel import reads the control that shows the sheet (SheetView.RalraNo, NullReferenceException in ExcelFileOperations.OpenWorkbookCore for a sheet no control shows), and the control refuses without a licence")]
    public void ExcelFileOpensIntoTheSheet()
    {
        var host = new FarPoint.Excel.Tests.WorkbookHost();
        var cells = host.AddSheet("Prices");
        cells[0, 0].Value = "Widget";
        cells[0, 1].Value = 2.5;
        cells[0, 2].Value = 4.0;
        cells[0, 3].Value = 10.0;
        cells[0, 3].Formula = "B1*C1";
        var file = new MemoryStream();
        Assert.True(new FarPoint.Excel.ExcelFileHandler(host).Save(file, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat));
        file.Position = 0;

        var sheet = new SheetView();
        Assert.True(sheet.OpenExcel(file, 0));
        Assert.Equal("Widget", sheet.GetText(0, 0));
        Assert.Equal(2.5, System.Convert.ToDouble(sheet.GetValue(0, 1)));
        Assert.Equal("B1*C1", sheet.GetFormula(0, 3));
        Assert.Equal(10.0, System.Convert.ToDouble(sheet.GetValue(0, 3)));
    }

    [Fact(Skip = "cannot run here: the HTML export sizes headers and columns from the control showing the sheet (sheetView.RalraNo), null for a sheet on its own, and the control refuses without a licence")]
    public void SheetExportsAsHtml()
    {
        var stream = new MemoryStream();
        FilledSheet().SaveHtml(stream);
        string html = Encoding.UTF8.GetString(stream.ToArray());
        Assert.Contains("<table", html.ToLowerInvariant());
        Assert.Contains("north", html);
    }
}
