/*
 * Holds one CT_TextFont for each script group. CT_FontScheme uses this type for both its major and
 * its minor font.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The Latin, East Asian and complex-script typefaces of a theme font.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_FontCollection
    {
        /// <summary>
        /// The typeface for Latin text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("latin")]
        public CT_TextFont latin;

        /// <summary>
        /// The typeface for East Asian text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ea")]
        public CT_TextFont ea;

        /// <summary>
        /// The typeface for complex-script text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cs")]
        public CT_TextFont cs;
    }
}
