/*
 * Pairs a theme's heading and body font collections with the scheme's name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The major (heading) and minor (body) fonts of a theme.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_FontScheme
    {
        /// <summary>
        /// The heading fonts, one typeface per script group.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("majorFont")]
        public CT_FontCollection majorFont;

        /// <summary>
        /// The body fonts, laid out in the same way.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("minorFont")]
        public CT_FontCollection minorFont;

        /// <summary>
        /// The name of the font scheme; null leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;
    }
}
