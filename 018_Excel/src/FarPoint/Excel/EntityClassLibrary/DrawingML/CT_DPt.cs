/*
 * Maps a dPt element, which overrides the format of one point of a series.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The format of one data point.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_DPt
    {
        /// <summary>
        /// The index of the point this format applies to.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("idx")]
        public CT_UnsignedInt idx;

        /// <summary>
        /// For bars, whether a negative value inverts the fill.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("invertIfNegative")]
        public CT_Boolean invertIfNegative;

        /// <summary>
        /// The point's marker, for charts that show markers.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("marker")]
        public CT_Marker marker;

        /// <summary>
        /// How far a pie slice is pulled out from the centre.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("explosion")]
        public CT_UnsignedInt explosion;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;
    }
}
