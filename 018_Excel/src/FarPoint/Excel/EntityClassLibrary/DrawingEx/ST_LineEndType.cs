/*
 * Names the decorations a line end can take; XmlSerializer uses each member's name as its XML
 * text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The decoration at the end of a line.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_LineEndType
    {
        /// <summary>
        /// none is 0, the default of an unset field.
        /// </summary>
        none,
        triangle,
        stealth,
        diamond,
        oval,
        arrow,
    }
}
