/*
 * Names the four panes of a split window for XmlSerializer; bottomRight has value 0, so a field
 * that is never set means that pane.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A pane of a split window.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_Pane
    {
        bottomRight,
        topRight,
        bottomLeft,
        topLeft,
    }
}
