namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Where the axis of a data bar rule with negative values stands (2010 extension).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public enum ST_DataBarAxisPosition
    {
        automatic,
        middle,
        none,
    }
}
