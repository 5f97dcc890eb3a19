/*
 * Lists where one chart axis crosses another. XmlSerializer writes each member by its exact name
 * in the chart namespace.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Where an axis crosses the other one.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_Crosses
    {
        autoZero,
        max,
        min,
    }
}
