namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The direction of the bars of a data bar rule (2010 extension).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public enum ST_DataBarDirection
    {
        context,
        leftToRight,
        rightToLeft,
    }
}
