/*
 * Maps the scheme element of a font, holding one ST_FontScheme value in val.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The theme font a font takes its name from.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_FontScheme
    {
        /// <summary>
        /// A value type with no Specified flag, so val is always written, and a missing attribute
        /// reads back as the enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_FontScheme val;
    }
}
