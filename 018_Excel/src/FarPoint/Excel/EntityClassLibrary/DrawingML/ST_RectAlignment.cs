namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Where a tiled or shadowed picture is aligned in its rectangle.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_RectAlignment
    {
        tl,
        t,
        tr,
        l,
        ctr,
        r,
        bl,
        b,
        br,
    }
}
