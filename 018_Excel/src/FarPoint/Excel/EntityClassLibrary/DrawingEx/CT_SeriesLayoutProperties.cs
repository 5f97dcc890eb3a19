/*
 * Maps the layout of a series: an optional parent label layout, visibility flags, one of
 * aggregation or binning, statistics and subtotals, written in that order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The layout properties of a series of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SeriesLayoutProperties
    {
        [System.Xml.Serialization.XmlElementAttribute("parentLabelLayout")]
        public CT_ParentLabelLayout parentLabelLayout;

        [System.Xml.Serialization.XmlElementAttribute("visibility")]
        public CT_SeriesElementVisibilities visibility;

        /// <summary>
        /// Item must hold a CT_Aggregation or a CT_Binning, and its runtime type picks the element
        /// name. Any other type makes serialization fail, and null writes neither element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("aggregation", typeof(CT_Aggregation))]
        [System.Xml.Serialization.XmlElementAttribute("binning", typeof(CT_Binning))]
        public object Item;

        [System.Xml.Serialization.XmlElementAttribute("statistics")]
        public CT_Statistics statistics;

        [System.Xml.Serialization.XmlElementAttribute("subtotals")]
        public CT_Subtotals subtotals;
    }
}
