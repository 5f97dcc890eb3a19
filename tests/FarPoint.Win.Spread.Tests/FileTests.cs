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
