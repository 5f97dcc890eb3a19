using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Xunit;

/// <summary>The conditional formats of a sheet saved and read back in binary form.</summary>
public class ConditionalFormattingModelTests
{
    [Fact]
    public void RulesKeepTheirPrioritiesThroughABinarySave()
    {
        var model = new ConditionalFormattingModel();
        var first = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, 1, false);
        var second = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, 0, false);
        model.Add(new ConditionalFormatting(new CellRange(0, 0, 2, 1), first));
        model.Add(new ConditionalFormatting(new CellRange(0, 1, 2, 1), second));
        first.Priority = 5;
        second.Priority = 2;

        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, model);
        stream.Position = 0;
        var opened = (ConditionalFormattingModel)formatter.Deserialize(stream);

        Assert.Equal(5, System.Linq.Enumerable.First(opened[0].Rules).Priority);
        Assert.Equal(2, System.Linq.Enumerable.First(opened[1].Rules).Priority);
    }
}
