namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public enum ST_SchemeColorVal
    {
        bg1,
        dk1,
        lt1,
        phClr,
        tx1,
    }
}
