/*
 * Holds a 3-D bar chart's children as public fields. XmlSerializer writes them in declaration
 * order, omitting nulls, with barDir first and axId last.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A 3-D bar or column chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Bar3DChart
    {
        [System.Xml.Serialization.XmlElementAttribute("barDir")]
        public CT_BarDir barDir;

        [System.Xml.Serialization.XmlElementAttribute("grouping")]
        public CT_BarGrouping grouping;

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        /// <summary>
        /// Repeated ser elements with no wrapper; null writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_BarSer[] ser;

        [System.Xml.Serialization.XmlElementAttribute("gapWidth")]
        public CT_GapAmount gapWidth;

        [System.Xml.Serialization.XmlElementAttribute("gapDepth")]
        public CT_GapAmount gapDepth;

        /// <summary>
        /// A single shape for the whole chart, alongside the shape field that each CT_BarSer may
        /// carry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("shape")]
        public CT_Shape shape;

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
