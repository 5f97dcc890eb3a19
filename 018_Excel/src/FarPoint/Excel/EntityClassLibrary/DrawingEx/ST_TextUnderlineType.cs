/*
 * Underline styles, serialized by member name; the declaration order sets only the numeric values,
 * so reordering members changes casts to int but not the XML, while renaming changes the XML.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The underline of a text run.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextUnderlineType
    {
        none,
        words,
        sng,
        dbl,
        heavy,
        dotted,
        dottedHeavy,
        dash,
        dashHeavy,
        dashLong,
        dashLongHeavy,
        dotDash,
        dotDashHeavy,
        dotDotDash,
        dotDotDashHeavy,
        wavy,
        wavyHeavy,
        wavyDbl,
    }
}
