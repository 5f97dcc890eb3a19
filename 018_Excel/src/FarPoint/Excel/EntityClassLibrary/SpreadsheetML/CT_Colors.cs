/*
 * Maps the palette override and the recently used colors. Each is written as a wrapper element
 * around a list of items.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The palette of a workbook and its recently used colors.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Colors
    {
        /// <summary>
        /// Written as an indexedColors element wrapping one rgbColor per entry. Because IsNullable
        /// is false, null entries are skipped rather than written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("indexedColors")]
        [System.Xml.Serialization.XmlArrayItemAttribute("rgbColor", IsNullable=false)]
        public CT_RgbColor[] indexedColors;

        /// <summary>
        /// Written as a mruColors element wrapping one color per entry. Null entries are skipped in
        /// the same way.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("mruColors")]
        [System.Xml.Serialization.XmlArrayItemAttribute("color", IsNullable=false)]
        public CT_Color[] mruColors;
    }
}
