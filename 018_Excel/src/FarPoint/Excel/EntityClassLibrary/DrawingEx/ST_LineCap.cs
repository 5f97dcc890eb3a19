/*
 * Lists line cap kinds, serialized by member name, so rnd, sq and flat appear in the XML exactly
 * as written here.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The cap of a line end.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_LineCap
    {
        rnd,
        sq,
        flat,
    }
}
