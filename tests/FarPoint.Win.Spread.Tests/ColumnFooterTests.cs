using System.ComponentModel;
using FarPoint.Win.Spread;
using Xunit;

/// <summary>The column footer as the designer writes it into the form's code.</summary>
public class ColumnFooterTests
{
    [Fact]
    public void AShownFooterIsWrittenByTheDesignerAndAHiddenOneIsNot()
    {
        var sheet = new SheetView();
        PropertyDescriptor visible = TypeDescriptor.GetProperties(sheet.ColumnFooter)["Visible"];
        Assert.False(visible.ShouldSerializeValue(sheet.ColumnFooter));

        sheet.ColumnFooter.Visible = true;
        Assert.True(visible.ShouldSerializeValue(sheet.ColumnFooter));
    }
}
