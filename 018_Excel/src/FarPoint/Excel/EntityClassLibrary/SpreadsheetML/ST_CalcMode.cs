/*
 * Serialized by member name, so the attribute text is exactly manual, auto or autoNoTable;
 * renaming a member changes the file format.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Calculation mode.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_CalcMode
    {
        manual,
        auto,
        autoNoTable,
    }
}
