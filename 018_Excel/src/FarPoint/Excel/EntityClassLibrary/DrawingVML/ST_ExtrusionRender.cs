/*
 * Office-namespace enum with values solid, wireFrame and boundingCube; XmlSerializer matches these
 * names case-sensitively when reading.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    public enum ST_ExtrusionRender
    {
        solid,
        wireFrame,
        boundingCube,
    }
}
