/*
 * Wraps one unit value as the val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A built-in display unit of a value axis (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_BuiltInUnit
    {
        /// <summary>
        /// Unnamed attribute, so it is written as val, the field name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_BuiltInUnit val;
    }
}
