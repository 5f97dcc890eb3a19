namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>How a two-cell anchored drawing moves and sizes with its cells.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public enum ST_EditAs
    {
        twoCell,
        oneCell,
        absolute,
    }
}
