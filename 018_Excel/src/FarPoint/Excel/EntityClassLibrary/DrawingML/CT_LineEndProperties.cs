/*
 * Maps one line end for XmlSerializer. Each of its three enum attributes is written only when its
 * Specified flag is true.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The decoration at one end of a line: kind, width and length.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_LineEndProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_LineEndType type;

        /// <summary>
        /// The serializer sets typeSpecified to true when it reads type. When writing, type is
        /// omitted while this flag is false, even if type has been set.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("w")]
        public ST_LineEndWidth w;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("len")]
        public ST_LineEndLength len;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lenSpecified;
    }
}
