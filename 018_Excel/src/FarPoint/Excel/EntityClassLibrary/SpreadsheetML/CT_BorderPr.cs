/*
 * A border side with an optional color child and a style attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>One side of a border.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_BorderPr
    {
        [System.Xml.Serialization.XmlElementAttribute("color")]
        public CT_Color color;

        /// <summary>
        /// Starts at none, and DefaultValue(none) means style is written only for other values; an
        /// absent style reads back as none.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("style")]
        [System.ComponentModel.DefaultValueAttribute(ST_BorderStyle.none)]
        public ST_BorderStyle style = ST_BorderStyle.none;
    }
}
