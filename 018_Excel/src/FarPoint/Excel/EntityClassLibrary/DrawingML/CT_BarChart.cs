/*
 * Like CT_Bar3DChart, but with overlap in place of gapDepth and shape. Fields are serialized in
 * declaration order and null ones are omitted.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A bar or column chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_BarChart
    {
        [System.Xml.Serialization.XmlElementAttribute("barDir")]
        public CT_BarDir barDir;

        [System.Xml.Serialization.XmlElementAttribute("grouping")]
        public CT_BarGrouping grouping;

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_BarSer[] ser;

        [System.Xml.Serialization.XmlElementAttribute("gapWidth")]
        public CT_GapAmount gapWidth;

        /// <summary>
        /// Written between gapWidth and axId, following the declaration order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("overlap")]
        public CT_Overlap overlap;

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
