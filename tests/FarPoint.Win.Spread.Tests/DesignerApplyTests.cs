using System.Data;
using System.IO;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using Xunit;

public class DesignerApplyTests
{
    // The designer's Apply opens the edited copy into the grid, which needs the licensed control:
    // its keeping of the bindings runs here around a sheet's own Open of its saved XML, which
    // brings back a copy of the data set instead of the sheet's own, and the saved row count.
    [Fact]
    public void ApplyKeepsTheSheetsBindings()
    {
        var data = new DataSet();
        data.Tables.Add("Prices").Columns.Add("Name");
        var sheet = new SheetView();
        sheet.DataSource = data;
        sheet.DataMember = "Prices";
        sheet.RowCount = 4;
        var stream = new MemoryStream();
        Assert.True(sheet.Save(stream, false));
        stream.Position = 0;
        sheet.RowCount = 2;

        Designer.OpenKeepingBindings(new[] { sheet }, delegate { Assert.True(sheet.Open(stream)); });
        Assert.Same(data, sheet.DataSource);
        Assert.Equal("Prices", sheet.DataMember);
        Assert.Equal(4, sheet.RowCount);
    }
}
