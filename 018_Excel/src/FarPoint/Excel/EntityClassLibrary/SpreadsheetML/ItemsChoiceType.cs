/*
 * Lists the font property element names, one member per element, each spelled exactly as the
 * element's local name so it serializes as that name.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The element names of the font properties.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ItemsChoiceType
    {
        b,
        i,
        strike,
        condense,
        extend,
        outline,
        shadow,
        u,
        vertAlign,
        sz,
        color,
        name,
        rFont,
        family,
        charset,
        scheme,
    }
}
