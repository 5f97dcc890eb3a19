namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>The kind of object a VML shape's client data describes (a note, a picture, a form control...).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:excel")]
    public enum ST_ObjectType
    {
        Button,
        Checkbox,
        Dialog,
        Drop,
        Edit,
        GBox,
        Label,
        LineA,
        List,
        Movie,
        Note,
        Pict,
        Radio,
        RectA,
        Scroll,
        Spin,
        Shape,
        Group,
        Rect,
    }
}
