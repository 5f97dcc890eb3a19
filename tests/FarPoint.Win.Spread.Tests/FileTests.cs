using System.IO;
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
}
