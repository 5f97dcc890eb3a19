/*
 * Holds a chart's plot area: an optional layout, one or more chart groups, the axes they use, and
 * shape properties. XmlSerializer writes these in field order: layout, groups, axes, spPr. Both
 * lists are polymorphic arrays whose element names come from each entry's runtime type, so a
 * combination chart is just several entries in Items.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The plot area: its chart groups and its axes.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_PlotArea
    {
        /// <summary>
        /// Manual position and size; omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("layout")]
        public CT_Layout layout;

        /// <summary>
        /// Each entry is one chart group, named by its type. A bar chart with a line overlay, for
        /// example, is a CT_BarChart followed by a CT_LineChart. Reading fills the array in
        /// document order, and a type not listed here fails to serialize.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("areaChart", typeof(CT_AreaChart))]
        [System.Xml.Serialization.XmlElementAttribute("area3DChart", typeof(CT_Area3DChart))]
        [System.Xml.Serialization.XmlElementAttribute("lineChart", typeof(CT_LineChart))]
        [System.Xml.Serialization.XmlElementAttribute("line3DChart", typeof(CT_Line3DChart))]
        [System.Xml.Serialization.XmlElementAttribute("stockChart", typeof(CT_StockChart))]
        [System.Xml.Serialization.XmlElementAttribute("radarChart", typeof(CT_RadarChart))]
        [System.Xml.Serialization.XmlElementAttribute("scatterChart", typeof(CT_ScatterChart))]
        [System.Xml.Serialization.XmlElementAttribute("pieChart", typeof(CT_PieChart))]
        [System.Xml.Serialization.XmlElementAttribute("pie3DChart", typeof(CT_Pie3DChart))]
        [System.Xml.Serialization.XmlElementAttribute("doughnutChart", typeof(CT_DoughnutChart))]
        [System.Xml.Serialization.XmlElementAttribute("barChart", typeof(CT_BarChart))]
        [System.Xml.Serialization.XmlElementAttribute("bar3DChart", typeof(CT_Bar3DChart))]
        [System.Xml.Serialization.XmlElementAttribute("ofPieChart", typeof(CT_OfPieChart))]
        [System.Xml.Serialization.XmlElementAttribute("surfaceChart", typeof(CT_SurfaceChart))]
        [System.Xml.Serialization.XmlElementAttribute("surface3DChart", typeof(CT_Surface3DChart))]
        [System.Xml.Serialization.XmlElementAttribute("bubbleChart", typeof(CT_BubbleChart))]
        public object[] Items;

        /// <summary>
        /// The axes, each written as valAx, catAx, dateAx or serAx depending on its type, after all
        /// chart groups.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("valAx", typeof(CT_ValAx))]
        [System.Xml.Serialization.XmlElementAttribute("catAx", typeof(CT_CatAx))]
        [System.Xml.Serialization.XmlElementAttribute("dateAx", typeof(CT_DateAx))]
        [System.Xml.Serialization.XmlElementAttribute("serAx", typeof(CT_SerAx))]
        public object[] Items1;

        /// <summary>
        /// The fill and line of the plot area, written last.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;
    }
}
