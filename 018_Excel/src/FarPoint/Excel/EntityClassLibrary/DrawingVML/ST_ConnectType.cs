namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>Where connectors attach to a VML shape (o:connecttype of its path).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    public enum ST_ConnectType
    {
        none,
        rect,
        segments,
        custom,
    }
}
