/*
 * Maps a surface chart to XML with the same members as the 3-D variant: wireframe flag, repeated
 * series, repeated axis ids.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A surface chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_SurfaceChart
    {
        [System.Xml.Serialization.XmlElementAttribute("wireframe")]
        public CT_Boolean wireframe;

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_SurfaceSer[] ser;

        /// <summary>
        /// One axId element per array entry, with no wrapper element; a null array writes no ids.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
