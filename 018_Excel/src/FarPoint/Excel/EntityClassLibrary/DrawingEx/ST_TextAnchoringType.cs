/*
 * Text anchoring values, typed in the DrawingML main namespace rather than chartex, unlike most
 * enums beside it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextAnchoringType
    {
        t,
        ctr,
        b,
        just,
        dist,
    }
}
