/*
 * Lists the display-unit steps in rising order, from hundreds up to trillions, each written by
 * name. A field of this type left unset holds hundreds.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The built-in display units of a value axis.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ST_BuiltInUnit
    {
        hundreds,
        thousands,
        tenThousands,
        hundredThousands,
        millions,
        tenMillions,
        hundredMillions,
        billions,
        trillions,
    }
}
