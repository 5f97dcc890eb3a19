/*
 * Picture fill settings as fields. The two value-typed attributes use XmlSerializer's Specified
 * pattern, so they are written only when their flag is set.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A picture fill: the picture, its source crop and whether it is tiled or stretched.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_BlipFillProperties
    {
        [System.Xml.Serialization.XmlElementAttribute("blip")]
        public CT_Blip blip;

        [System.Xml.Serialization.XmlElementAttribute("srcRect")]
        public CT_RelativeRect srcRect;

        [System.Xml.Serialization.XmlElementAttribute("tile")]
        public CT_TileInfoProperties tile;

        [System.Xml.Serialization.XmlElementAttribute("stretch")]
        public CT_StretchInfoProperties stretch;

        /// <summary>
        /// Written only while dpiSpecified is true. On reading, XmlSerializer sets dpiSpecified
        /// when the attribute is present, so 0 with the flag false means absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("dpi")]
        public uint dpi;

        /// <summary>
        /// The XmlIgnore companion of dpi; set it to true when assigning dpi, or the value is
        /// dropped on output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dpiSpecified;

        /// <summary>
        /// Same pattern: without rotWithShapeSpecified set, a true value is not written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rotWithShape")]
        public bool rotWithShape;

        /// <summary>
        /// The XmlIgnore companion of rotWithShape.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rotWithShapeSpecified;
    }
}
