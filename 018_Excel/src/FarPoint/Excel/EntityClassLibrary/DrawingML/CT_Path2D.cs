/*
 * Holds one path of a custom shape geometry as an ordered list of drawing commands, with their
 * kinds in a parallel array, plus size and fill settings. XmlSerializer uses the choice identifier
 * to decide the element name for each command, so the two arrays must stay aligned entry by entry.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A path of a custom geometry: its commands in order, its size and how it is filled.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Path2D
    {
        /// <summary>
        /// The commands, in drawing order; for example, a triangle is moveTo, lnTo, lnTo, close.
        /// Each element takes its name from ItemsElementName at the same index, not from its
        /// runtime type alone.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("close", typeof(CT_Path2DClose))]
        [System.Xml.Serialization.XmlElementAttribute("moveTo", typeof(CT_Path2DMoveTo))]
        [System.Xml.Serialization.XmlElementAttribute("lnTo", typeof(CT_Path2DLineTo))]
        [System.Xml.Serialization.XmlElementAttribute("arcTo", typeof(CT_Path2DArcTo))]
        [System.Xml.Serialization.XmlElementAttribute("quadBezTo", typeof(CT_Path2DQuadBezierTo))]
        [System.Xml.Serialization.XmlElementAttribute("cubicBezTo", typeof(CT_Path2DCubicBezierTo))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items;

        /// <summary>
        /// Must have the same length as Items, with each entry naming the element of the matching
        /// Items entry. It is filled in on read and must be kept in step whenever Items is changed.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName;

        /// <summary>
        /// The width of the coordinate space the path's points are given in; a missing attribute
        /// reads as 0.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("w")]
        public long w = 0L;

        /// <summary>
        /// The height of that coordinate space; a missing attribute reads as 0.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("h")]
        public long h = 0L;

        /// <summary>
        /// Normal fill is the default and is left out on write.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(ST_PathFillMode.norm)]
        [System.Xml.Serialization.XmlAttributeAttribute("fill")]
        public ST_PathFillMode fill = ST_PathFillMode.norm;

        /// <summary>
        /// Defaults to true; only false is written.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("stroke")]
        public bool stroke = true;

        /// <summary>
        /// Defaults to true; only false is written.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("extrusionOk")]
        public bool extrusionOk = true;
    }
}
