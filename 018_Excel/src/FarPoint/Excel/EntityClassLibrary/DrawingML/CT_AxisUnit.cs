/*
 * Binds a chart axis unit element for XmlSerializer through its single val attribute, held as a
 * double.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The major or minor unit of an axis (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_AxisUnit
    {
        /// <summary>
        /// An absent attribute reads as 0, and with no declared default the attribute is always
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double val;
    }
}
