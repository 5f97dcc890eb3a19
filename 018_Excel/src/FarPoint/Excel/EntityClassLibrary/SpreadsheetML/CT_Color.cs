/*
 * Maps a color whose kind is chosen by which attributes are present. auto, indexed and theme each
 * have a Specified flag. rgb is left out when it is null, and tint is left out at its default of
 * 0.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A color: automatic, an index into the palette, an ARGB value, or a theme color with a tint.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Color
    {
        [System.Xml.Serialization.XmlAttributeAttribute("auto")]
        public bool auto;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool autoSpecified;

        /// <summary>
        /// Index into the palette; it is written only when indexedSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("indexed")]
        public uint indexed;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool indexedSpecified;

        /// <summary>
        /// Bytes are written as hex digits, two per byte. A null array leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rgb", DataType="hexBinary")]
        public byte[] rgb;

        [System.Xml.Serialization.XmlAttributeAttribute("theme")]
        public uint theme;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool themeSpecified;

        /// <summary>
        /// Written only when it is not 0; an absent tint reads back as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("tint")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double tint = 0D;
    }
}
