/*
 * Maps an axis scaling element: optional log base, orientation, maximum and minimum, written as
 * child elements in field order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The scaling of an axis.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Scaling
    {
        /// <summary>
        /// Null leaves logBase out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("logBase")]
        public CT_LogBase logBase;

        [System.Xml.Serialization.XmlElementAttribute("orientation")]
        public CT_Orientation orientation;

        /// <summary>
        /// max is declared before min, so max is written first; each is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("max")]
        public CT_Double max;

        [System.Xml.Serialization.XmlElementAttribute("min")]
        public CT_Double min;
    }
}
