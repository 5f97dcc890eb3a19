/*
 * Maps one numFmt element, which pairs a numeric id with its format code string.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A number format and its id.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_NumFmt
    {
        /// <summary>
        /// numFmtId has no Specified flag, so it is always written, even as 0; formatCode is left
        /// out when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("numFmtId")]
        public uint numFmtId;

        [System.Xml.Serialization.XmlAttributeAttribute("formatCode")]
        public string formatCode;
    }
}
