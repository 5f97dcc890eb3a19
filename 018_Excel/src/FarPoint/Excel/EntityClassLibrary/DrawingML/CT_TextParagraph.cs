/*
 * Holds one paragraph: an optional pPr, zero or more r runs as repeated elements with no wrapper,
 * then endParaRPr, written in that order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A paragraph of shape text: its properties and text runs.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextParagraph
    {
        [System.Xml.Serialization.XmlElementAttribute("pPr")]
        public CT_TextParagraphProperties pPr;

        [System.Xml.Serialization.XmlElementAttribute("r")]
        public CT_RegularTextRun[] r;

        /// <summary>
        /// Reuses CT_TextCharacterProperties, the same type that paragraph properties use for
        /// defRPr.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("endParaRPr")]
        public CT_TextCharacterProperties endParaRPr;
    }
}
