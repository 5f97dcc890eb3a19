/*
 * Gradient path shapes, written by name. shape comes first, so a field of this type left unset
 * holds shape.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The shape of a path gradient.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_PathShadeType
    {
        shape,
        circle,
        rect,
    }
}
