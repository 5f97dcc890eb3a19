/*
 * Maps a chartex plot area for XmlSerializer: the region holding the series, any number of axes,
 * and DrawingML shape properties. Null members are left out when written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The plot area of an extended chart: its region and its axes.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_PlotArea
    {
        [System.Xml.Serialization.XmlElementAttribute("plotAreaRegion")]
        public CT_PlotAreaRegion plotAreaRegion;

        /// <summary>
        /// One "axis" element is written per entry, and a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axis")]
        public CT_Axis[] axis;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;
    }
}
