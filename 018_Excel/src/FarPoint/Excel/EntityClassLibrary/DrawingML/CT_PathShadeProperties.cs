/*
 * Holds a path gradient: its shade type and the rectangle the gradient fills toward.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A path gradient: its shape and the rectangle it fills to.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PathShadeProperties
    {
        /// <summary>
        /// Omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fillToRect")]
        public CT_RelativeRect fillToRect;

        /// <summary>
        /// This is written only when pathSpecified is true. Without that flag the enum value is
        /// lost on save, even if it was set.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("path")]
        public ST_PathShadeType path;

        /// <summary>
        /// Set to true by XmlSerializer when path is present on read; it must be set by hand before
        /// saving.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pathSpecified;
    }
}
