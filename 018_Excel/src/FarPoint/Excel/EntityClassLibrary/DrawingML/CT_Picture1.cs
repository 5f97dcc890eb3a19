/*
 * Maps a picture in a worksheet drawing: non-visual properties, the image fill, shape properties
 * and style, written in that order, plus macro and published attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A picture in a worksheet drawing.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_Picture1
    {
        /// <summary>
        /// The picture's id, name and picture options.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("nvPicPr")]
        public CT_PictureNonVisual nvPicPr;

        /// <summary>
        /// The image reference and how it fills the frame.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("blipFill")]
        public CT_BlipFillProperties blipFill;

        /// <summary>
        /// Geometry and transform; omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        /// <summary>
        /// An optional theme-based style reference.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("style")]
        public CT_ShapeStyle style;

        /// <summary>
        /// The empty default is not written, and a missing macro reads as "".
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("macro")]
        public string macro = "";

        /// <summary>
        /// Only true is written.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("fPublished")]
        public bool fPublished = false;
    }
}
