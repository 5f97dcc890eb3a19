/*
 * Paragraph alignment values, including justLow and thaiDist, written by name. A field of this
 * type left unset holds l.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The horizontal alignment of a paragraph.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextAlignType
    {
        l,
        ctr,
        r,
        just,
        justLow,
        dist,
        thaiDist,
    }
}
