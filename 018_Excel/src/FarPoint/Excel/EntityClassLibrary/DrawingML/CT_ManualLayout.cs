/*
 * Maps a manual layout for XmlSerializer: an optional target, four mode elements and four value
 * elements. Each is written only when non-null.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The position and size of a chart element set by hand.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_ManualLayout
    {
        /// <summary>
        /// When layoutTarget is null, no layoutTarget element is written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("layoutTarget")]
        public CT_LayoutTarget layoutTarget;

        [System.Xml.Serialization.XmlElementAttribute("xMode")]
        public CT_LayoutMode xMode;

        [System.Xml.Serialization.XmlElementAttribute("yMode")]
        public CT_LayoutMode yMode;

        [System.Xml.Serialization.XmlElementAttribute("wMode")]
        public CT_LayoutMode wMode;

        [System.Xml.Serialization.XmlElementAttribute("hMode")]
        public CT_LayoutMode hMode;

        /// <summary>
        /// x, y, w and h each have a mode field with the same letter. Setting a value without its
        /// mode writes the value alone.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("x")]
        public CT_Double x;

        [System.Xml.Serialization.XmlElementAttribute("y")]
        public CT_Double y;

        [System.Xml.Serialization.XmlElementAttribute("w")]
        public CT_Double w;

        [System.Xml.Serialization.XmlElementAttribute("h")]
        public CT_Double h;
    }
}
