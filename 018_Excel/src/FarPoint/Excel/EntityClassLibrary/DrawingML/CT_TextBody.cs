/*
 * Holds shape text as body properties, list style and one p element per paragraph, written in that
 * order; the title and value axis types here use it for txPr.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The text of a shape: its body properties and paragraphs.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextBody
    {
        [System.Xml.Serialization.XmlElementAttribute("bodyPr")]
        public CT_TextBodyProperties bodyPr;

        [System.Xml.Serialization.XmlElementAttribute("lstStyle")]
        public CT_TextListStyle lstStyle;

        /// <summary>
        /// Each array entry becomes one p element; a null array writes no paragraphs.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("p")]
        public CT_TextParagraph[] p;
    }
}
