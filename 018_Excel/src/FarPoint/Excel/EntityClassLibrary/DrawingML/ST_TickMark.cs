/*
 * Tick mark kinds, written by name. A field of this type left unset holds cross.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The tick marks of an axis.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_TickMark
    {
        cross,
        /// <summary>
        /// The @ only escapes a C# keyword, so the XML text is in, and out below is written as out.
        /// </summary>
        @in,
        none,
        @out,
    }
}
