using System;
using FarPoint.Win.Spread.CellType;
using Xunit;

public class CellTypeTests
{
    [Fact]
    public void CheckBoxShowsNumbersAsTrueOrFalse()
    {
        var check = new CheckBoxCellType();
        Assert.Equal("False", check.Format(0));
        Assert.Equal("True", check.Format(1));
        Assert.Equal(true, check.Parse("True"));
    }

    [Fact]
    public void ComboMapsItemTextToItsValue()
    {
        var combo = new ComboBoxCellType();
        combo.Items = new[] { "Low", "High" };
        combo.EditorValue = EditorValue.Index;
        Assert.Equal(1, combo.Parse("High"));
        Assert.Equal("Low", combo.Format(0));
    }

    [Fact]
    public void ButtonParsesItsStateAsInteger()
    {
        var button = new ButtonCellType();
        Assert.Equal(1, button.Parse("1"));
        Assert.Null(button.Parse(""));
    }

    [Fact]
    public void NumberFormatsWithItsDecimalPlaces()
    {
        var number = new NumberCellType();
        number.DecimalPlaces = 2;
        number.DecimalSeparator = ".";
        number.ShowSeparator = false;
        Assert.Equal("1234.50", number.Format(1234.5));
        Assert.Equal(1234.5, Convert.ToDouble(number.Parse("1234.5")));
    }

    [Fact]
    public void DateFormatsAndParsesWithItsPattern()
    {
        var date = new DateTimeCellType();
        date.DateTimeFormat = DateTimeFormat.UserDefined;
        date.UserDefinedFormat = "yyyy-MM-dd";
        Assert.Equal("2024-03-05", date.Format(new DateTime(2024, 3, 5)));
        Assert.Equal(new DateTime(2024, 3, 5), Convert.ToDateTime(date.Parse("2024-03-05")).Date);
    }
}
