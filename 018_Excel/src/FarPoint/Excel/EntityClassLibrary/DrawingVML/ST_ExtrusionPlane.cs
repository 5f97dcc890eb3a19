/*
 * Office-namespace enum of three values, XY, ZX and YZ, each serialized as its member name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    public enum ST_ExtrusionPlane
    {
        XY,
        ZX,
        YZ,
    }
}
