/*
 * Maps a patternFill element: optional foreground and background colours and a pattern type.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A pattern fill with its foreground and background colors.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PatternFill
    {
        /// <summary>
        /// A null colour leaves its element out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fgColor")]
        public CT_Color fgColor;

        [System.Xml.Serialization.XmlElementAttribute("bgColor")]
        public CT_Color bgColor;

        /// <summary>
        /// patternType is written only when patternTypeSpecified is true. After reading, a false
        /// flag means the attribute was absent, rather than set to the enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("patternType")]
        public ST_PatternType patternType;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool patternTypeSpecified;
    }
}
