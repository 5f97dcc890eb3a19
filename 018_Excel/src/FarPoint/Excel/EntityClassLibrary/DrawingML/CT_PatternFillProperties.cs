/*
 * Holds a pattern fill: a preset pattern with foreground and background colours.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A pattern fill: its preset and its foreground and background colours.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PatternFillProperties
    {
        /// <summary>
        /// The foreground colour; omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fgClr")]
        public CT_Color fgClr;

        /// <summary>
        /// The background colour; omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("bgClr")]
        public CT_Color bgClr;

        /// <summary>
        /// Written only when prstSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("prst")]
        public ST_PresetPatternVal prst;

        /// <summary>
        /// Becomes true on read when prst is present; set it to true before saving, or the preset
        /// is dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool prstSpecified;
    }
}
