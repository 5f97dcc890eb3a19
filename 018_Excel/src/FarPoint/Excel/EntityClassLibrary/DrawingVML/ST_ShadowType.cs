namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>The kind of a VML shadow (the type attribute of v:shadow).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public enum ST_ShadowType
    {
        single,
        @double,
        emboss,
        perspective,
    }
}
