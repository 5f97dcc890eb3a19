/*
 * Maps underline kinds to XML strings; the first member, single, is 0, so an unset field means
 * single, not none.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Underline kinds.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_UnderlineValues
    {
        single,
        /// <summary>
        /// The attribute fixes the string as double for the member declared with @.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("double")]
        @double,
        singleAccounting,
        doubleAccounting,
        none,
    }
}
