/*
 * Lists editor group values in the wordprocessing namespace; with no XmlEnum names, each member's
 * own name is its XML text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
    public enum EditorGroupType
    {
        none,
        everyone,
        administrators,
        contributors,
        editors,
        owners,
        current,
    }
}
