/*
 * An XmlSerializer mapping of one axis element of the 2014 chartex XML, with child elements for
 * its scaling, title, units, gridlines, tick marks, labels and formatting, and attributes for its
 * id and hidden state. Null child fields are left out when written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>An axis of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Axis
    {
        /// <summary>
        /// Holds a CT_CategoryAxisScaling or a CT_ValueAxisScaling, and the object's type decides
        /// whether it is written as catScaling or valScaling.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("catScaling", typeof(CT_CategoryAxisScaling))]
        [System.Xml.Serialization.XmlElementAttribute("valScaling", typeof(CT_ValueAxisScaling))]
        public object Item;

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_AxisTitle title;

        [System.Xml.Serialization.XmlElementAttribute("units")]
        public CT_AxisUnits units;

        [System.Xml.Serialization.XmlElementAttribute("majorGridlines")]
        public CT_Gridlines majorGridlines;

        [System.Xml.Serialization.XmlElementAttribute("minorGridlines")]
        public CT_Gridlines minorGridlines;

        [System.Xml.Serialization.XmlElementAttribute("majorTickMarks")]
        public CT_TickMarks majorTickMarks;

        [System.Xml.Serialization.XmlElementAttribute("minorTickMarks")]
        public CT_TickMarks minorTickMarks;

        [System.Xml.Serialization.XmlElementAttribute("tickLabels")]
        public CT_TickLabels tickLabels;

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumberFormat numFmt;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public DrawingML.CT_TextBody txPr;

        /// <summary>
        /// Always written, because a uint cannot be null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id;

        /// <summary>
        /// Written even when false, since nothing here marks it as optional.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool hidden;
    }
}
