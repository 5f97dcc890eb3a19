namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>How a path is filled: not at all, normally, or lightened or darkened.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_PathFillMode
    {
        none,
        norm,
        lighten,
        lightenLess,
        darken,
        darkenLess,
    }
}
