/*
 * Axis direction, maxMin or minMax, written by name. A field of this type left unset holds maxMin,
 * not minMax.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The direction of an axis.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_Orientation
    {
        maxMin,
        minMax,
    }
}
