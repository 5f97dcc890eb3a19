namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public enum ST_TargetMode
    {
        External,
    }
}
