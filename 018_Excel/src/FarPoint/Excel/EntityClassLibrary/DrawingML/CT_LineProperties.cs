/*
 * Maps a line for XmlSerializer. It holds optional fill, dash, join and end elements, and four
 * attributes each gated by a Specified flag. Element fields are written only when non-null.
 * Callers set one fill and one join by filling just that field.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A line: fill, dash, join, ends, width, cap, compound kind and alignment.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_LineProperties
    {
        /// <summary>
        /// noFill, solidFill, gradFill and pattFill are independent fields. Each non-null one is
        /// emitted as its own element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill;

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill;

        [System.Xml.Serialization.XmlElementAttribute("gradFill")]
        public CT_GradientFillProperties gradFill;

        [System.Xml.Serialization.XmlElementAttribute("pattFill")]
        public CT_PatternFillProperties pattFill;

        [System.Xml.Serialization.XmlElementAttribute("prstDash")]
        public CT_PresetLineDashProperties prstDash;

        /// <summary>
        /// round and bevel have no members, so a non-null instance writes an empty element whose
        /// presence alone carries the meaning.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("round")]
        public CT_LineJoinRound round;

        [System.Xml.Serialization.XmlElementAttribute("bevel")]
        public CT_LineJoinBevel bevel;

        [System.Xml.Serialization.XmlElementAttribute("miter")]
        public CT_LineJoinMiterProperties miter;

        /// <summary>
        /// headEnd and tailEnd share CT_LineEndProperties and differ only by element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("headEnd")]
        public CT_LineEndProperties headEnd;

        [System.Xml.Serialization.XmlElementAttribute("tailEnd")]
        public CT_LineEndProperties tailEnd;

        [System.Xml.Serialization.XmlAttributeAttribute("w")]
        public int w;

        /// <summary>
        /// With wSpecified false the w attribute is not written. For example, w = 12700 with the
        /// flag false produces no w at all.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("cap")]
        public ST_LineCap cap;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool capSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("cmpd")]
        public ST_CompoundLine cmpd;

        /// <summary>
        /// cmpd is emitted only while cmpdSpecified is true. On reading, the serializer sets the
        /// flag whenever the attribute is present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cmpdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("algn")]
        public ST_PenAlignment algn;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool algnSpecified;
    }
}
