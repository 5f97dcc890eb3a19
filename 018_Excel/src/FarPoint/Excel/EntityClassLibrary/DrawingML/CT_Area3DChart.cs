/*
 * Holds a 3-D area chart's children as public fields. XmlSerializer writes them in declaration
 * order and leaves out null ones, so reordering fields changes the element order in output.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A 3-D area chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Area3DChart
    {
        [System.Xml.Serialization.XmlElementAttribute("grouping")]
        public CT_Grouping grouping;

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        /// <summary>
        /// An array maps to repeated ser elements with no wrapper; a null array writes no series.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_AreaSer[] ser;

        [System.Xml.Serialization.XmlElementAttribute("dropLines")]
        public CT_ChartLines dropLines;

        [System.Xml.Serialization.XmlElementAttribute("gapDepth")]
        public CT_GapAmount gapDepth;

        /// <summary>
        /// Repeated axId elements, written after dropLines and gapDepth.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
