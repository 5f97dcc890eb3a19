/*
 * Maps a graphic frame element in the spreadsheetDrawing namespace for XmlSerializer. It carries
 * the non-visual properties, the transform, the graphic object, and the macro and fPublished
 * attributes. The member layout matches CT_GraphicFrame; only the type namespace differs.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A frame holding a graphic object (a chart) in a worksheet drawing.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_GraphicalObjectFrame
    {
        [System.Xml.Serialization.XmlElementAttribute("nvGraphicFramePr")]
        public CT_GraphicalObjectFrameNonVisual nvGraphicFramePr;

        [System.Xml.Serialization.XmlElementAttribute("xfrm")]
        public CT_Transform2D xfrm;

        /// <summary>
        /// Without this Namespace override the graphic element would inherit the spreadsheetDrawing
        /// namespace of the frame type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("graphic", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
        public CT_GraphicalObject graphic;

        /// <summary>
        /// macro is a reference type, so leaving it null omits the attribute entirely.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("macro")]
        public string macro;

        /// <summary>
        /// fPublished is omitted whenever it equals the declared default of false, and a missing
        /// attribute leaves the initializer's false in place.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("fPublished")]
        public bool fPublished = false;
    }
}
