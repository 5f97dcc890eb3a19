namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The function of a table column's cell in the totals row.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_TotalsRowFunction
    {
        none,
        sum,
        min,
        max,
        average,
        count,
        countNums,
        stdDev,
        [System.Xml.Serialization.XmlEnumAttribute("var")]
        _var,
        custom,
    }
}
