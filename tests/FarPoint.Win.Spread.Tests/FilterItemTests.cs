using FarPoint.Win.Spread;
using Xunit;

/// <summary>A column filter's drop-down list after the columns are sorted.</summary>
public class FilterItemTests
{
    private sealed class TextItem : DefaultFilterItem
    {
        public TextItem(SheetView sheet, string text) : base(sheet)
        {
            FilterByString = text;
        }
    }

    [Fact]
    public void AnItemOfAMovedColumnIsOfferedForItsText()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        string[] first = { "a", "b", "c" };
        string[] second = { "x", "y", "z" };
        for (int r = 0; r < 3; r++)
        {
            sheet.SetText(r, 0, first[r]);
            sheet.SetText(r, 1, second[r]);
        }
        Assert.True(sheet.SortColumns(0, false));
        Assert.Equal("x", sheet.GetText(0, 0));

        // Model column 1 ("x", "y", "z") now stands in view column 0.
        Assert.True(new TextItem(sheet, "y").ShowInDropDown(1, new[] { 0, 1, 2 }));
        Assert.False(new TextItem(sheet, "b").ShowInDropDown(1, new[] { 0, 1, 2 }));
    }
}
