/*
 * Checks that conditional-format thresholds written as text by their type converters read back to
 * the same color and value, both under the invariant culture and under a decimal-comma culture.
 * The culture is changed on the thread and always restored in a finally block. Reads rule display
 * names through an interface found by name in the grid's assembly. Also checks that rule
 * priorities in a formatting model survive a BinaryFormatter save and load.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Xunit;

/// <summary>Conditional formats: thresholds written as text in the property grid and read back, and rules saved in binary form.</summary>
public class ConditionalFormattingTests
{
    [Fact]
    public void AColorThresholdReadsBackItsColor()
    {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(ConditionalFormattingColorValue));
        // The converter writes the color, value and value type as a single string, which
        // ConvertFromString then parses.
        string text = converter.ConvertToString(null, CultureInfo.InvariantCulture, new ConditionalFormattingColorValue(Color.Red, 50.0, ConditionalFormattingValueType.Number));

        var read = (ConditionalFormattingColorValue)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
        // Colors are compared through ToArgb, because Color equality also compares the name, and a
        // named color read back from text need not keep it.
        Assert.Equal(Color.Red.ToArgb(), read.Color.ToArgb());
        Assert.Equal(50.0, read.Value);
    }

    [Fact]
    public void ADecimalCommaThresholdReadsBackItsValue()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Under de-DE the converter uses the comma as its decimal separator, so 1.5 is written as
        // "1,5" and must parse back to 1.5.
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
            // The thread's culture is restored so that later tests on the same thread are not
            // affected.
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    // The name a rule list shows for a rule.
    [Fact]
    public void AThreeColorScaleIsNamedAsAThreeColorScale()
    {
        // The interface is looked up by its full name in the grid's assembly, and DisplayText is
        // read from it through reflection.
        var provider = typeof(SheetView).Assembly.GetType("FarPoint.Win.Spread.IDisplayTextProvider");
        string name = (string)provider.GetProperty("DisplayText").GetValue(new ThreeColorScaleConditionalFormattingRule());
        Assert.NotEqual((string)provider.GetProperty("DisplayText").GetValue(new TwoColorScaleConditionalFormattingRule()), name);
        // The name must differ from the two-color scale's name and contain "Three".
        Assert.Contains("Three", name);
    }

    // The conditional formats of a sheet saved and read back in binary form.
    [Fact]
    public void RulesKeepTheirPrioritiesThroughABinarySave()
    {
        var model = new ConditionalFormattingModel();
        var first = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, 1, false);
        var second = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, 0, false);
        model.Add(new ConditionalFormatting(new CellRange(0, 0, 2, 1), first));
        model.Add(new ConditionalFormatting(new CellRange(0, 1, 2, 1), second));
        // The priorities are set after the rules have been added, and in the reverse of their add
        // order: the first rule gets 5 and the second gets 2.
        first.Priority = 5;
        second.Priority = 2;

        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, model);
        stream.Position = 0;
        var opened = (ConditionalFormattingModel)formatter.Deserialize(stream);

        // opened[0] is the formatting over column 0, which holds the first rule; its first rule
        // must still carry 5.
        Assert.Equal(5, System.Linq.Enumerable.First(opened[0].Rules).Priority);
        Assert.Equal(2, System.Linq.Enumerable.First(opened[1].Rules).Priority);
    }
}
