/*
 * Lists compound line kinds. XmlSerializer writes each member name as it stands, so sng and dbl
 * are the exact tokens in the XML.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>Single, double, thick-thin, thin-thick or triple lines.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_CompoundLine
    {
        sng,
        dbl,
        thickThin,
        thinThick,
        tri,
    }
}
