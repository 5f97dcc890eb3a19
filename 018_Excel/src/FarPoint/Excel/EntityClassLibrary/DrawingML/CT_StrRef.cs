/*
 * Maps a string reference: its formula text and an optional cache of strings.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A string reference: its formula and its cached strings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_StrRef
    {
        /// <summary>
        /// Written as an f child element holding the formula text; null leaves it out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f")]
        public string f;

        /// <summary>
        /// Null leaves strCache out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("strCache")]
        public CT_StrData strCache;
    }
}
