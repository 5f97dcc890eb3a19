/*
 * Maps a stock chart element: series, high-low lines, up-down bars and axis ids, written as child
 * elements in field order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A stock chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_StockChart
    {
        /// <summary>
        /// Series use the line series type, one ser element each, with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_LineSer[] ser;

        /// <summary>
        /// Null leaves hiLowLines out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hiLowLines")]
        public CT_ChartLines hiLowLines;

        /// <summary>
        /// Null leaves upDownBars out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("upDownBars")]
        public CT_UpDownBars upDownBars;

        /// <summary>
        /// Each id becomes its own axId element with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
