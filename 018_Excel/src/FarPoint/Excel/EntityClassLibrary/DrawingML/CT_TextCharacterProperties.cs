/*
 * Maps run-level character formatting to XML: an outline, five fill forms and four typeface slots
 * as child elements, then bold, italic, underline, strike, size and language as attributes. The
 * bool and enum attributes and sz each have an XmlIgnore'd Specified flag that must be true for
 * the value to be written. lang is a string and is left out only when null.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The character properties of a text run: bold, italic, underline, strike-through, size (hundredths of a point) and typefaces.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextCharacterProperties
    {
        [System.Xml.Serialization.XmlElementAttribute("ln")]
        public CT_LineProperties ln;

        /// <summary>
        /// The five fill fields are independent references; each non-null one is written as its own
        /// element, in declaration order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill;

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill;

        [System.Xml.Serialization.XmlElementAttribute("gradFill")]
        public CT_GradientFillProperties gradFill;

        [System.Xml.Serialization.XmlElementAttribute("blipFill")]
        public CT_BlipFillProperties blipFill;

        [System.Xml.Serialization.XmlElementAttribute("pattFill")]
        public CT_PatternFillProperties pattFill;

        /// <summary>
        /// latin, ea, cs and sym share CT_TextFont and differ only by element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("latin")]
        public CT_TextFont latin;

        [System.Xml.Serialization.XmlElementAttribute("ea")]
        public CT_TextFont ea;

        [System.Xml.Serialization.XmlElementAttribute("cs")]
        public CT_TextFont cs;

        [System.Xml.Serialization.XmlElementAttribute("sym")]
        public CT_TextFont sym;

        [System.Xml.Serialization.XmlAttributeAttribute("b")]
        public bool b;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("i")]
        public bool i;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("u")]
        public ST_TextUnderlineType u;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("strike")]
        public ST_TextStrikeType strike;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool strikeSpecified;

        /// <summary>
        /// Example: sz = 1100 with szSpecified true writes sz="1100"; with szSpecified false
        /// nothing is written, even though the field holds 1100.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("sz")]
        public int sz;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool szSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("lang")]
        public string lang;
    }
}
