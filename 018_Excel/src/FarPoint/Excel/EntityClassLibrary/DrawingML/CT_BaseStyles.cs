/*
 * Groups a theme's colour, font and format schemes, written in that order when not null.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The colour, font and format schemes of a theme.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_BaseStyles
    {
        /// <summary>
        /// Each scheme is a separate child element; a null one is left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("clrScheme")]
        public CT_ColorScheme clrScheme;

        [System.Xml.Serialization.XmlElementAttribute("fontScheme")]
        public CT_FontScheme fontScheme;

        [System.Xml.Serialization.XmlElementAttribute("fmtScheme")]
        public CT_StyleMatrix fmtScheme;
    }
}
