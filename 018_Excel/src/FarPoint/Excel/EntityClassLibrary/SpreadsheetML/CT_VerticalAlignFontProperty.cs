/*
 * Maps a font's vertAlign element to one val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Superscript or subscript.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_VerticalAlignFontProperty
    {
        /// <summary>
        /// With no default or Specified flag, val is always written and reads as the enum's zero
        /// value when absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_VerticalAlignRun val;
    }
}
