/*
 * Maps the tick marks element, which has one optional type attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The tick marks of an axis of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TickMarks
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TickMarksType type;

        /// <summary>
        /// type is written only while this is true, and reading a type attribute sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified;
    }
}
