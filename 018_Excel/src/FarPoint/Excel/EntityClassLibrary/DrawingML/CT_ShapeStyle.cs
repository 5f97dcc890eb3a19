/*
 * Maps a shape's style references: line, fill and effect references of one type and a font
 * reference of another, written as child elements in field order.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Theme style references of a shape: line, fill, effect and font.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ShapeStyle
    {
        /// <summary>
        /// lnRef, fillRef and effectRef share one reference type, and each is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lnRef")]
        public CT_StyleMatrixReference lnRef;

        [System.Xml.Serialization.XmlElementAttribute("fillRef")]
        public CT_StyleMatrixReference fillRef;

        [System.Xml.Serialization.XmlElementAttribute("effectRef")]
        public CT_StyleMatrixReference effectRef;

        /// <summary>
        /// fontRef has its own type; null leaves it out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fontRef")]
        public CT_FontReference fontRef;
    }
}
