/*
 * Holds a 3-D pie chart group: whether colours vary by point, and its series.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A 3-D pie chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Pie3DChart
    {
        /// <summary>
        /// Omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        /// <summary>
        /// Each series becomes a ser element in array order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_PieSer[] ser;
    }
}
