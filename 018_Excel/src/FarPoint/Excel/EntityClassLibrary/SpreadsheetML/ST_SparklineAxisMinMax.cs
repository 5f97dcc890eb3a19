namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>How the minimum or maximum of the vertical axis of a sparkline group is set.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public enum ST_SparklineAxisMinMax
    {
        individual,
        group,
        custom,
    }
}
