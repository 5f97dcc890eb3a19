/*
 * Maps a connector shape of a worksheet drawing to its non-visual properties, shape properties,
 * style and two attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A connector line in a worksheet drawing.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_Connector1
    {
        /// <summary>
        /// The id, name and connector-specific settings.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("nvCxnSpPr")]
        public CT_ConnectorNonVisual nvCxnSpPr;

        /// <summary>
        /// The geometry, position, line and fill of the connector.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("style")]
        public CT_ShapeStyle style;

        /// <summary>
        /// The name of a macro attached to the connector; null leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("macro")]
        public string macro;

        /// <summary>
        /// Because of DefaultValue(false), XmlSerializer writes fPublished only when it is true.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("fPublished")]
        public bool fPublished = false;
    }
}
