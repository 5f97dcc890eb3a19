/*
 * Maps a text run: optional character properties, then its text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A run of text with its character properties.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_RegularTextRun
    {
        /// <summary>
        /// Null leaves rPr out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("rPr")]
        public CT_TextCharacterProperties rPr;

        /// <summary>
        /// Written as a t child element rather than an attribute; null leaves it out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("t")]
        public string t;
    }
}
