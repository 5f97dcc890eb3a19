/*
 * Gives XmlSerializer the sheet visibility values; visible is 0, so a field never set reads as
 * visible.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The visibility of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_SheetState
    {
        visible,
        hidden,
        veryHidden,
    }
}
