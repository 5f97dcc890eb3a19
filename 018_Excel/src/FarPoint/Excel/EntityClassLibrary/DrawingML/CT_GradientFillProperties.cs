/*
 * Maps a gradFill element. The stops form a wrapped list, and the two optional value-type
 * attributes are written only when their Specified flags allow it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A gradient fill: its stops, and either a linear direction or a path shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GradientFillProperties
    {
        /// <summary>
        /// The gradient stops, written as gs items inside gsLst.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("gsLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("gs", IsNullable=false)]
        public CT_GradientStop[] gsLst;

        /// <summary>
        /// lin and path are alternatives, but the class does not stop both from being set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lin")]
        public CT_LinearShadeProperties lin;

        [System.Xml.Serialization.XmlElementAttribute("path")]
        public CT_PathShadeProperties path;

        /// <summary>
        /// The tile rectangle of the fill.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tileRect")]
        public CT_RelativeRect tileRect;

        /// <summary>
        /// Written only while flipSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("flip")]
        public ST_TileFlipMode flip;

        /// <summary>
        /// XmlSerializer writes flip only when this is true, and sets it when the attribute is
        /// read. Setting flip alone changes nothing in the output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool flipSpecified;

        /// <summary>
        /// Whether the fill rotates with the shape.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rotWithShape")]
        public bool rotWithShape;

        /// <summary>
        /// Follows the same pattern: rotWithShape is written only while this is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rotWithShapeSpecified;
    }
}
