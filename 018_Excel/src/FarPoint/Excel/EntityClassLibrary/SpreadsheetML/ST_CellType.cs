/*
 * Member names are the exact attribute text; a cell typed s holds a zero-based index into the
 * shared string table as its value.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The type of a cell value.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_CellType
    {
        b,
        n,
        e,
        s,
        str,
        inlineStr,
    }
}
