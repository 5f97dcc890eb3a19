using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using Xunit;

/// <summary>A chart data source made without a data setting (the setting is optional).</summary>
public class SeriesDataSourceTests
{
    [Fact]
    public void ASourceMadeWithoutASettingWritesItsXml()
    {
        var field = new SeriesDataField(null, "Values", "Prices!$B$1:$B$3", SegmentDataType.Number);
        var source = new SeriesDataSource(null, null, null, new[] { field });

        var text = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            ((IXmlSerializable)source).WriteXml(writer);
        }
        Assert.Contains("emptyValueStyle", text.ToString());
    }
}
