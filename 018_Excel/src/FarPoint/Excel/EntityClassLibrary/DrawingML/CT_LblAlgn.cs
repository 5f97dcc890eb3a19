/*
 * Wraps one enum as the val attribute of a chart element for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The alignment of the category labels (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_LblAlgn
    {
        /// <summary>
        /// XmlAttribute without a name takes the field name as the attribute name. An input value
        /// with no matching enum member makes reading fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LblAlgn val;
    }
}
