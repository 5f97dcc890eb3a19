/*
 * Preset dash names written as they stand, from solid through the sys variants. A field left unset
 * holds solid, so putting a new member first would change that default.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Preset dash patterns of a line.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_PresetLineDashVal
    {
        solid,
        dot,
        dash,
        lgDash,
        dashDot,
        lgDashDot,
        lgDashDotDot,
        sysDash,
        sysDot,
        sysDashDot,
        sysDashDotDot,
    }
}
