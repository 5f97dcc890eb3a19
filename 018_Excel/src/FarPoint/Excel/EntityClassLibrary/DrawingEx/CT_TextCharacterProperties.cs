/*
 * Maps character properties: four optional font children (latin, ea, cs, sym) and optional bold,
 * italic, underline, strike and size attributes, each controlled by a Specified flag.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The character properties of text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TextCharacterProperties
    {
        /// <summary>
        /// Each null font child is omitted, and non-null ones are written in field order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("latin")]
        public CT_TextFont latin;

        [System.Xml.Serialization.XmlElementAttribute("ea")]
        public CT_TextFont ea;

        [System.Xml.Serialization.XmlElementAttribute("cs")]
        public CT_TextFont cs;

        [System.Xml.Serialization.XmlElementAttribute("sym")]
        public CT_TextFont sym;

        /// <summary>
        /// b is written only while bSpecified is true, so b=false reaches the output only with the
        /// flag set. i, u, strike and sz pair with their flags the same way.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool b;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool i;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextUnderlineType u;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextStrikeType strike;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool strikeSpecified;

        /// <summary>
        /// sz is an int, written as a plain number when szSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int sz;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool szSpecified;
    }
}
