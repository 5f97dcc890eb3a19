namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ItemsChoiceType
    {
        b,
        charset,
        color,
        i,
        name,
        scheme,
        strike,
        sz,
        u,
    }
}
