namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>Whether a relationship target lies inside or outside the package.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/relationships")]
    public enum ST_TargetMode
    {
        External,
        Internal,
    }
}
