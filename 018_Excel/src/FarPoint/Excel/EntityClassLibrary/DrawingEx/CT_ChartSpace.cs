/*
 * An XmlSerializer built for this type reads and writes a root chartSpace element in the chartex
 * namespace. Its chartData, chart and spPr children come in that order, and each is left out when
 * null. The data sets hang below chartData, and the title, plot area and legend hang below chart.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>An extended chart part: its data, its chart and its shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    [System.Xml.Serialization.XmlRootAttribute("chartSpace", Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex", IsNullable=false)]
    public class CT_ChartSpace
    {
        [System.Xml.Serialization.XmlElementAttribute("chartData")]
        public CT_ChartData chartData;

        [System.Xml.Serialization.XmlElementAttribute("chart")]
        public CT_Chart chart;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;
    }
}
