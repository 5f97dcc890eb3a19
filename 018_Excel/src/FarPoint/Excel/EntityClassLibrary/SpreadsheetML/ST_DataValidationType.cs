/*
 * Gives XmlSerializer the data validation kinds, each written under its member name.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The kind of a data validation.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_DataValidationType
    {
        none,
        whole,
        /// <summary>
        /// The @ only lets the keyword stand as a name; the XML string is decimal.
        /// </summary>
        @decimal,
        list,
        date,
        time,
        textLength,
        custom,
    }
}
