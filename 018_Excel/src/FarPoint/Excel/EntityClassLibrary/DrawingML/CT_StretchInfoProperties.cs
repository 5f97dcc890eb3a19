/*
 * Maps a stretch element whose only child is the fill rectangle.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A stretched picture fill and the rectangle it fills.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_StretchInfoProperties
    {
        /// <summary>
        /// Null leaves fillRect out; when present, its insets follow the 0-default rules of
        /// CT_RelativeRect.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fillRect")]
        public CT_RelativeRect fillRect;
    }
}
