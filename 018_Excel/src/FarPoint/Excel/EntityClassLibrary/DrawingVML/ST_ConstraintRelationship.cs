/*
 * Diagram-namespace enum with three members, self, ch and des, each serialized as its own member
 * name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/diagram")]
    public enum ST_ConstraintRelationship
    {
        self,
        ch,
        des,
    }
}
