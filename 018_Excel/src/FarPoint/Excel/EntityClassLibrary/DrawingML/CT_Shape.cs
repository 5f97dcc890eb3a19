/*
 * Wraps one bar shape enum value in the val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The shape of 3-D bars (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Shape
    {
        /// <summary>
        /// An XmlAttribute with no name takes the field name, val. With no Specified flag it is
        /// always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_Shape val;
    }
}
