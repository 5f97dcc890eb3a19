/*
 * Tile flip kinds none, x, y and xy, written by name. A field of this type left unset holds none.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>How a tiled fill is flipped.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TileFlipMode
    {
        none,
        x,
        y,
        xy,
    }
}
