/*
 * Maps a chart's children, title through dispBlanksAs, to fields that XmlSerializer writes in
 * declaration order, omitting null ones, plus a DesignName attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The chart of a chart space.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Chart
    {
        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_Title title;

        /// <summary>
        /// A CT_Boolean element; its val is written whenever the element exists.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("autoTitleDeleted")]
        public CT_Boolean autoTitleDeleted;

        [System.Xml.Serialization.XmlElementAttribute("view3D")]
        public CT_View3D view3D;

        /// <summary>
        /// floor, sideWall and backWall share CT_Surface and are distinguished only by element
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("floor")]
        public CT_Surface floor;

        [System.Xml.Serialization.XmlElementAttribute("sideWall")]
        public CT_Surface sideWall;

        [System.Xml.Serialization.XmlElementAttribute("backWall")]
        public CT_Surface backWall;

        /// <summary>
        /// The chart's series and axes sit inside this element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("plotArea")]
        public CT_PlotArea plotArea;

        [System.Xml.Serialization.XmlElementAttribute("legend")]
        public CT_Legend legend;

        [System.Xml.Serialization.XmlElementAttribute("plotVisOnly")]
        public CT_Boolean plotVisOnly;

        [System.Xml.Serialization.XmlElementAttribute("dispBlanksAs")]
        public CT_DispBlanksAs dispBlanksAs;

        /// <summary>
        /// No name is given, so the attribute is written unqualified as DesignName; a null string
        /// writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DesignName;
    }
}
