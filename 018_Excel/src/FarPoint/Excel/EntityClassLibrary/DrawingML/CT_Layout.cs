/*
 * Wraps an optional manualLayout element for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The layout of a chart element.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Layout
    {
        /// <summary>
        /// When this is null the layout element is still written, but empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("manualLayout")]
        public CT_ManualLayout manualLayout;
    }
}
