/*
 * Holds a chart's 3-D view settings, each field read and written as a child element of the chart
 * namespace. XmlSerializer leaves out any field that is null, so only the settings that were set
 * are written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The 3-D view of a chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_View3D
    {
        [System.Xml.Serialization.XmlElementAttribute("rotX")]
        public CT_RotX rotX;

        [System.Xml.Serialization.XmlElementAttribute("hPercent")]
        public CT_HPercent hPercent;

        [System.Xml.Serialization.XmlElementAttribute("rotY")]
        public CT_RotY rotY;

        [System.Xml.Serialization.XmlElementAttribute("depthPercent")]
        public CT_DepthPercent depthPercent;

        /// <summary>
        /// rAngAx reuses the shared CT_Boolean wrapper rather than a type of its own.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("rAngAx")]
        public CT_Boolean rAngAx;

        [System.Xml.Serialization.XmlElementAttribute("perspective")]
        public CT_Perspective perspective;
    }
}
