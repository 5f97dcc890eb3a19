/*
 * Radar chart styles standard, marker and filled, written by name. A field of this type left unset
 * holds standard.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The styles of a radar chart.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_RadarStyle
    {
        standard,
        marker,
        filled,
    }
}
