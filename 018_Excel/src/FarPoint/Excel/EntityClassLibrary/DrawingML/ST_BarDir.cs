/*
 * Bar direction, written by name. A field of this type left unset holds bar, the first member.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Horizontal or vertical bars.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_BarDir
    {
        bar,
        col,
    }
}
