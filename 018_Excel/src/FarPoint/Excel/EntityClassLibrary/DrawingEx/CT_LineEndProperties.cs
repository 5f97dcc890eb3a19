/*
 * Maps a line end element whose three attributes, type, w and len, are each written only while
 * their own Specified flag is true.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The arrow head at one end of a line.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_LineEndProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LineEndType type;

        /// <summary>
        /// Reading sets this flag when type is present. Leaving it false drops type on writing,
        /// even after type is assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LineEndWidth w;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LineEndLength len;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lenSpecified;
    }
}
