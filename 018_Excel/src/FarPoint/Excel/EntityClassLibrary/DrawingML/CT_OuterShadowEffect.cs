/*
 * Holds an outer shadow effect: one colour child, then blur radius, distance, direction, alignment
 * and rotation flag as attributes. Each of the six colour fields is a separate element, and every
 * one that is non-null is written in declaration order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>An outer shadow: blur, distance, direction and colour.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_OuterShadowEffect
    {
        /// <summary>
        /// scRGB colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("scrgbClr")]
        public CT_ScRgbColor scrgbClr;

        /// <summary>
        /// sRGB colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("srgbClr")]
        public CT_SRgbColor srgbClr;

        /// <summary>
        /// HSL colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hslClr")]
        public CT_HslColor hslClr;

        /// <summary>
        /// System colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sysClr")]
        public CT_SystemColor sysClr;

        /// <summary>
        /// Theme scheme colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor schemeClr;

        /// <summary>
        /// Preset colour option; it is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("prstClr")]
        public CT_PresetColor prstClr;

        /// <summary>
        /// Blur radius in DrawingML EMUs, where 12700 is one point. The initializer makes a missing
        /// attribute read as 0.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("blurRad")]
        public long blurRad = 0L;

        /// <summary>
        /// The distance of the shadow from the shape, in EMUs; a missing attribute reads as 0.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("dist")]
        public long dist = 0L;

        /// <summary>
        /// The direction is in 60000ths of a degree, so 5400000 is 90 degrees; a missing attribute
        /// reads as 0.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("dir")]
        public int dir = 0;

        /// <summary>
        /// Bottom alignment is the default, so only other alignments are written.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(ST_RectAlignment.b)]
        [System.Xml.Serialization.XmlAttributeAttribute("algn")]
        public ST_RectAlignment algn = ST_RectAlignment.b;

        /// <summary>
        /// True unless stated, so only false is written.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("rotWithShape")]
        public bool rotWithShape = true;
    }
}
