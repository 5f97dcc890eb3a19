namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>How the segments of a VML stroke are joined (the joinstyle attribute of v:stroke).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public enum ST_StrokeJoinStyle
    {
        round,
        bevel,
        miter,
    }
}
