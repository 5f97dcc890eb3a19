namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The theme font (major or minor) a shape style refers to.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_FontCollectionIndex
    {
        major,
        minor,
    }
}
