/*
 * Maps paragraph alignment to an algn attribute gated by algnSpecified, plus a defRPr child.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The properties of a paragraph: its alignment.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextParagraphProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute("algn")]
        public ST_TextAlignType algn;

        /// <summary>
        /// algn is written only when this is true; reading an algn attribute sets both the value
        /// and the flag.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool algnSpecified;

        [System.Xml.Serialization.XmlElementAttribute("defRPr")]
        public CT_TextCharacterProperties defRPr;
    }
}
