/*
 * Enum in the Office math namespace with two values, centered and match, serialized by member
 * name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/officeDocument/2006/math")]
    public enum ShapeType2
    {
        centered,
        match,
    }
}
