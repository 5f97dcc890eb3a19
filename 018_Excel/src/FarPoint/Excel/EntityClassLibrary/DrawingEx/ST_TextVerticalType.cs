namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The direction of the text of a text body.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextVerticalType
    {
        horz,
        vert,
        vert270,
        wordArtVert,
        eaVert,
        mongolianVert,
        wordArtVertRtl,
    }
}
