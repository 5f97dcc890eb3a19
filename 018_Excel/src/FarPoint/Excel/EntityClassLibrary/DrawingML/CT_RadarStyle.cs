/*
 * Wraps one radar style enum value in the val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The style of a radar chart (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_RadarStyle
    {
        /// <summary>
        /// An XmlAttribute with no name takes the field name, val. With no Specified flag it is
        /// always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_RadarStyle val;
    }
}
