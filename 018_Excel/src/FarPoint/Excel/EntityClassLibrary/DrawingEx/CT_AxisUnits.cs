/*
 * Carries a value axis's display unit to and from chartex XML through XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The display unit of a value axis of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_AxisUnits
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_AxisUnit unit;

        /// <summary>
        /// XmlSerializer writes unit only while this is true, and sets it when the attribute is
        /// read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitSpecified;
    }
}
