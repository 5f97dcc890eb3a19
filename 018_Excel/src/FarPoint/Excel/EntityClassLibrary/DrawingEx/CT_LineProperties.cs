/*
 * Maps a line element: optional fill, dash, join and end children, written when non-null, plus
 * four attributes that each need their Specified flag set to be written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The line of a shape: width, cap, compound kind, alignment, fill, dash, join and ends.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_LineProperties
    {
        /// <summary>
        /// noFill, solidFill and gradFill are separate fields, and each non-null one is written as
        /// its own element, independently of the others.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill;

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill;

        [System.Xml.Serialization.XmlElementAttribute("prstDash")]
        public CT_PresetLineDashProperties prstDash;

        /// <summary>
        /// round, bevel and miter are empty join types, so the chosen join shows only by which of
        /// these is non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("round")]
        public CT_LineJoinRound round;

        [System.Xml.Serialization.XmlElementAttribute("bevel")]
        public CT_LineJoinBevel bevel;

        [System.Xml.Serialization.XmlElementAttribute("miter")]
        public CT_LineJoinMiterProperties miter;

        /// <summary>
        /// headEnd and tailEnd share one type, and each is written under its own element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("headEnd")]
        public CT_LineEndProperties headEnd;

        [System.Xml.Serialization.XmlElementAttribute("tailEnd")]
        public CT_LineEndProperties tailEnd;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int w;

        /// <summary>
        /// Setting w alone writes nothing; for example, w = 100 with wSpecified false leaves the
        /// attribute out. Reading sets the flag when w is present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LineCap cap;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool capSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_CompoundLine cmpd;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cmpdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_PenAlignment algn;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool algnSpecified;

        [System.Xml.Serialization.XmlElementAttribute("gradFill")]
        public CT_GradientFillProperties gradFill;
    }
}
