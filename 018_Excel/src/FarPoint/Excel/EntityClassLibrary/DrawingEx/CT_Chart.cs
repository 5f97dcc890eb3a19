/*
 * Maps the chart element: title, plotArea and legend children, written in declaration order and
 * left out when null, plus an extension list and a DesignName attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The chart of an extended chart space.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Chart
    {
        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_ChartTitle title;

        [System.Xml.Serialization.XmlElementAttribute("plotArea")]
        public CT_PlotArea plotArea;

        [System.Xml.Serialization.XmlElementAttribute("legend")]
        public CT_Legend legend;

        /// <summary>
        /// A null array leaves out extLst altogether; otherwise the entries are wrapped in one
        /// extLst element, each as an ext child.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("extLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ext", IsNullable=false)]
        public CT_Extension[] extLst;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DesignName;
    }
}
