/*
 * Six scatter styles, written by name; line and smooth each have a marker variant. A field of this
 * type left unset holds none.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The styles of a scatter chart.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_ScatterStyle
    {
        none,
        line,
        lineMarker,
        marker,
        smooth,
        smoothMarker,
    }
}
