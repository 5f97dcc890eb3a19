/*
 * Maps tile fill settings to six attributes: tx and ty as longs, sx and sy as ints, flip and algn
 * as enums. Each has a Specified flag that the serializer checks before writing and sets when it
 * reads the attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A tiled picture fill: offset, scale, flip and alignment of the tiles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TileInfoProperties
    {
        /// <summary>
        /// tx and ty are 64-bit and sx and sy are 32-bit; none is range checked here. Example: tx =
        /// 0 with txSpecified true writes tx="0".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("tx")]
        public long tx;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("ty")]
        public long ty;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tySpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("sx")]
        public int sx;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sxSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("sy")]
        public int sy;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sySpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("flip")]
        public ST_TileFlipMode flip;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool flipSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("algn")]
        public ST_RectAlignment algn;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool algnSpecified;
    }
}
