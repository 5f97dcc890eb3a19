/*
 * Maps a theme document: the XmlRoot attribute lets XmlSerializer read or write it as the root
 * theme element. It holds the theme elements and an optional name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A theme part: its colour scheme, font scheme and format scheme.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("theme", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable=false)]
    public class CT_OfficeStyleSheet
    {
        /// <summary>
        /// Holds the colour, font and format schemes; a null value writes no themeElements element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("themeElements")]
        public CT_BaseStyles themeElements;

        /// <summary>
        /// The empty default is left out on write, and a theme without a name reads back as "".
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name = "";
    }
}
