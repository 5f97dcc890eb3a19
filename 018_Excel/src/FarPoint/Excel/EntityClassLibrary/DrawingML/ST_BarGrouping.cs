namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>How the bars of a bar chart are grouped.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_BarGrouping
    {
        percentStacked,
        clustered,
        standard,
        stacked,
    }
}
