/*
 * Maps a chart title element: tx, spPr and txPr children, each left out when null, plus an overlay
 * attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The title of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ChartTitle
    {
        [System.Xml.Serialization.XmlElementAttribute("tx")]
        public CT_Text tx;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public DrawingML.CT_TextBody txPr;

        /// <summary>
        /// overlay has no Specified flag, so it is always written, and a title that never sets it
        /// comes out with overlay="false".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool overlay;
    }
}
