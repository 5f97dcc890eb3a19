/*
 * Serialized by member name, so the XML text is one of these three names; the default value is
 * noStrike.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The strike-through of a text run.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextStrikeType
    {
        noStrike,
        sngStrike,
        dblStrike,
    }
}
