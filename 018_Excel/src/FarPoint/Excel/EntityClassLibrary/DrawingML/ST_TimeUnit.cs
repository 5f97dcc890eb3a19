/*
 * Names the unit of a date axis's time steps. XmlSerializer reads and writes each member by its
 * name in the chart namespace.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The time units of a date axis.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_TimeUnit
    {
        days,
        months,
        years,
    }
}
