/*
 * Maps an element with cx and cy attributes onto two long fields.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A size in EMUs.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PositiveSize2D
    {
        /// <summary>
        /// Width. A long value type with no Specified flag, so it is always written, as 0 when
        /// unset.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("cx")]
        public long cx;

        /// <summary>
        /// Height, written by the same rule as cx.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("cy")]
        public long cy;
    }
}
