/*
 * Groups the common drawing properties with the connector-only properties under nvCxnSpPr.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The non-visual properties of a worksheet connector.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_ConnectorNonVisual
    {
        /// <summary>
        /// Common properties such as the id and name of the drawing object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cNvPr")]
        public CT_NonVisualDrawingProps cNvPr;

        /// <summary>
        /// Settings that apply only to connectors, such as the shapes it joins.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cNvCxnSpPr")]
        public CT_NonVisualConnectorProperties cNvCxnSpPr;
    }
}
