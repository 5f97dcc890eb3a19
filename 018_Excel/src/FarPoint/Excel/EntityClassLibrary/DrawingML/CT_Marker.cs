/*
 * Maps a series or point marker for XmlSerializer: symbol, size and shape properties as optional
 * child elements.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The marker of a series or data point.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Marker
    {
        /// <summary>
        /// Null symbol, size or spPr fields are simply left out of the written marker element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("symbol")]
        public CT_MarkerStyle symbol;

        [System.Xml.Serialization.XmlElementAttribute("size")]
        public CT_MarkerSize size;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;
    }
}
