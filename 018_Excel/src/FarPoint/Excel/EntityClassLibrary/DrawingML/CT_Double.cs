/*
 * Wraps one double as the val attribute of a chart element.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A number value of a chart element (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Double
    {
        /// <summary>
        /// XmlSerializer writes this culture-invariantly, so a decimal point is used whatever the
        /// machine's locale.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double val;
    }
}
