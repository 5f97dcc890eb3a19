/*
 * Maps a dxf element; each child is optional and left out when null, so a differential format
 * holds only the parts it changes, for example a fill alone for a highlight.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A differential format, as used by conditional formats and table styles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class Dxf
    {
        /// <summary>
        /// font and numFmt use the same element types as the stylesheet's own lists, so one class
        /// serves both full and differential formats.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("font")]
        public CT_Font font;

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumFmt numFmt;

        [System.Xml.Serialization.XmlElementAttribute("fill")]
        public CT_Fill fill;

        [System.Xml.Serialization.XmlElementAttribute("alignment")]
        public CT_CellAlignment alignment;

        [System.Xml.Serialization.XmlElementAttribute("border")]
        public CT_Border border;

        [System.Xml.Serialization.XmlElementAttribute("protection")]
        public CT_CellProtection protection;
    }
}
