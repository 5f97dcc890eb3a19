/*
 * Holds a point as two EMU coordinates, where 914400 EMUs make one inch.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A point in EMUs.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Point2D
    {
        /// <summary>
        /// A long with no default, so both coordinates are always written, even when 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("x")]
        public long x;

        [System.Xml.Serialization.XmlAttributeAttribute("y")]
        public long y;
    }
}
