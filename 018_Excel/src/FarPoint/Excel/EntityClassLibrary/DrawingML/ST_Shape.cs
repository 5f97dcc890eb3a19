/*
 * 3-D bar shapes, written by name; cone and pyramid each have a ToMax variant. A field of this
 * type left unset holds cone.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The shapes of 3-D bars.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_Shape
    {
        cone,
        coneToMax,
        box,
        cylinder,
        pyramid,
        pyramidToMax,
    }
}
