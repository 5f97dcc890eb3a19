/*
 * Maps the chart style part, whose root chartStyle element sits in the 2012 chartStyle namespace
 * rather than the chartex one. Each field names one chart element and carries a CT_StyleEntry for
 * it, except dataPointMarkerLayout, which is a CT_MarkerLayout. The serializer writes the non-null
 * children in the order the fields are declared, and writes the id attribute only when idSpecified
 * is set.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A chart style part: the style entry of each chart element.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    [System.Xml.Serialization.XmlRootAttribute("chartStyle", Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle", IsNullable=false)]
    public class CT_ChartStyle
    {
        /// <summary>
        /// Every element field here is optional: a null one is left out of the XML, and after
        /// reading it stays null when the element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axisTitle")]
        public CT_StyleEntry axisTitle;

        [System.Xml.Serialization.XmlElementAttribute("categoryAxis")]
        public CT_StyleEntry categoryAxis;

        [System.Xml.Serialization.XmlElementAttribute("chartArea")]
        public CT_StyleEntry chartArea;

        [System.Xml.Serialization.XmlElementAttribute("dataLabel")]
        public CT_StyleEntry dataLabel;

        [System.Xml.Serialization.XmlElementAttribute("dataLabelCallout")]
        public CT_StyleEntry dataLabelCallout;

        [System.Xml.Serialization.XmlElementAttribute("dataPoint")]
        public CT_StyleEntry dataPoint;

        [System.Xml.Serialization.XmlElementAttribute("dataPoint3D")]
        public CT_StyleEntry dataPoint3D;

        [System.Xml.Serialization.XmlElementAttribute("dataPointLine")]
        public CT_StyleEntry dataPointLine;

        [System.Xml.Serialization.XmlElementAttribute("dataPointMarker")]
        public CT_StyleEntry dataPointMarker;

        /// <summary>
        /// This child holds a marker symbol and size rather than a style entry, so it takes a
        /// different type from its neighbours.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dataPointMarkerLayout")]
        public CT_MarkerLayout dataPointMarkerLayout;

        [System.Xml.Serialization.XmlElementAttribute("dataPointWireframe")]
        public CT_StyleEntry dataPointWireframe;

        [System.Xml.Serialization.XmlElementAttribute("dataTable")]
        public CT_StyleEntry dataTable;

        [System.Xml.Serialization.XmlElementAttribute("downBar")]
        public CT_StyleEntry downBar;

        [System.Xml.Serialization.XmlElementAttribute("dropLine")]
        public CT_StyleEntry dropLine;

        [System.Xml.Serialization.XmlElementAttribute("errorBar")]
        public CT_StyleEntry errorBar;

        [System.Xml.Serialization.XmlElementAttribute("floor")]
        public CT_StyleEntry floor;

        /// <summary>
        /// gridlineMajor and gridlineMinor are separate elements, so each can be styled or left out
        /// on its own.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("gridlineMajor")]
        public CT_StyleEntry gridlineMajor;

        [System.Xml.Serialization.XmlElementAttribute("gridlineMinor")]
        public CT_StyleEntry gridlineMinor;

        [System.Xml.Serialization.XmlElementAttribute("hiLoLine")]
        public CT_StyleEntry hiLoLine;

        [System.Xml.Serialization.XmlElementAttribute("leaderLine")]
        public CT_StyleEntry leaderLine;

        [System.Xml.Serialization.XmlElementAttribute("legend")]
        public CT_StyleEntry legend;

        [System.Xml.Serialization.XmlElementAttribute("plotArea")]
        public CT_StyleEntry plotArea;

        /// <summary>
        /// plotArea3D, like dataPoint3D, is its own element, and setting plotArea does not fill it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("plotArea3D")]
        public CT_StyleEntry plotArea3D;

        [System.Xml.Serialization.XmlElementAttribute("seriesAxis")]
        public CT_StyleEntry seriesAxis;

        [System.Xml.Serialization.XmlElementAttribute("seriesLine")]
        public CT_StyleEntry seriesLine;

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_StyleEntry title;

        [System.Xml.Serialization.XmlElementAttribute("trendline")]
        public CT_StyleEntry trendline;

        [System.Xml.Serialization.XmlElementAttribute("trendlineLabel")]
        public CT_StyleEntry trendlineLabel;

        [System.Xml.Serialization.XmlElementAttribute("upBar")]
        public CT_StyleEntry upBar;

        [System.Xml.Serialization.XmlElementAttribute("valueAxis")]
        public CT_StyleEntry valueAxis;

        [System.Xml.Serialization.XmlElementAttribute("wall")]
        public CT_StyleEntry wall;

        /// <summary>
        /// id is a uint attribute, so it can't hold a negative number, and it is gated by
        /// idSpecified below.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id;

        /// <summary>
        /// This must be true for id to be written, even when id is nonzero; for example, id = 5
        /// with this flag false writes no id. Reading sets it true only when the attribute is
        /// present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified;
    }
}
