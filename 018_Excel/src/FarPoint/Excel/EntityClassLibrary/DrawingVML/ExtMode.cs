/*
 * Values of the v:ext attribute; each member name is its XML text, and view is the default.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public enum ExtMode
    {
        view,
        edit,
        backwardCompatible,
    }
}
