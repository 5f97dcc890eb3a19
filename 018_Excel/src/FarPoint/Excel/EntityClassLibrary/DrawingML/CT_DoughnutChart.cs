/*
 * Maps a doughnut chart group: its series, colour variation, first slice angle and hole size.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A doughnut chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_DoughnutChart
    {
        /// <summary>
        /// Whether each slice gets its own colour.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        /// <summary>
        /// Uses the pie series type. Each array item is written as its own ser element with no
        /// wrapper, and null writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_PieSer[] ser;

        [System.Xml.Serialization.XmlElementAttribute("firstSliceAng")]
        public CT_FirstSliceAng firstSliceAng;

        /// <summary>
        /// The size of the hole, in percent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("holeSize")]
        public CT_HoleSize holeSize;
    }
}
