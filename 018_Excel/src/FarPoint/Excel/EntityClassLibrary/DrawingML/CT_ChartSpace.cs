/*
 * Maps the root chartSpace element of a chart part for XmlSerializer, with one field per child
 * element. Each field left null is left out of the written XML. The chart field carries the
 * content, and the other fields style or accompany it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A chart part: the chart and its shape, text and user shapes.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    [System.Xml.Serialization.XmlRootAttribute("chartSpace", Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart", IsNullable=false)]
    public class CT_ChartSpace
    {
        /// <summary>
        /// The editing language of the chart.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lang")]
        public CT_TextLanguageID lang;

        /// <summary>
        /// Whether the chart area is drawn with rounded corners.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("roundedCorners")]
        public CT_Boolean roundedCorners;

        /// <summary>
        /// The chart content that the other fields style or accompany.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("chart")]
        public CT_Chart chart;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        /// <summary>
        /// The default text formatting for the chart's text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public CT_TextBody txPr;

        /// <summary>
        /// Relationship id of the drawing part that holds shapes drawn over the chart.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("userShapes")]
        public CT_RelId userShapes;
    }
}
