namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>How a conditional format value object (color scale, data bar or icon set threshold) is worked out.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_CfvoType
    {
        num,
        percent,
        max,
        min,
        formula,
        percentile,
        autoMin,
        autoMax,
    }
}
