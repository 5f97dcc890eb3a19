using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using FarPoint.Win.Spread;
using Xunit;

/// <summary>Conditional format thresholds written as text in the property grid and read back.</summary>
public class ConditionalFormattingValueTextTests
{
    [Fact]
    public void AColorThresholdReadsBackItsColor()
    {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(ConditionalFormattingColorValue));
        string text = converter.ConvertToString(null, CultureInfo.InvariantCulture, new ConditionalFormattingColorValue(Color.Red, 50.0, ConditionalFormattingValueType.Number));

        var read = (ConditionalFormattingColorValue)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
        Assert.Equal(Color.Red.ToArgb(), read.Color.ToArgb());
        Assert.Equal(50.0, read.Value);
    }

    [Fact]
    public void ADecimalCommaThresholdReadsBackItsValue()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ConditionalFormattingValue));
            string text = converter.ConvertToString(new ConditionalFormattingValue(1.5, ConditionalFormattingValueType.Number));
            Assert.Equal("1,5", text);

            var read = (ConditionalFormattingValue)converter.ConvertFromString(text);
            Assert.Equal(1.5, read.Value);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
