using FarPoint.Win.Spread;
using Xunit;

/// <summary>The Win grid's row formula after the rows are sorted.</summary>
public class ReviewMendsCTests
{
    [Fact]
    public void ARowFormulaIsReadAtItsRowAfterASort()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        for (int row = 0; row < 3; row++)
            sheet.SetValue(row, 0, 3 - row);
        sheet.Rows[0].Formula = "2+4";
        string formula = sheet.Rows[0].Formula;
        Assert.NotEqual(string.Empty, formula);

        Assert.True(sheet.SortRows(0, true, false));
        Assert.Equal(formula, sheet.Rows[2].Formula);
        Assert.Equal(string.Empty, sheet.Rows[0].Formula);
    }
}
