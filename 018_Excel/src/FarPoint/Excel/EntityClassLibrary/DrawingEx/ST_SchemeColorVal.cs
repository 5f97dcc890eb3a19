/*
 * Theme colour slot names; XmlSerializer matches XML text to them exactly and case-sensitively, so
 * an unlisted name makes deserialization throw.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public enum ST_SchemeColorVal
    {
        bg1,
        tx1,
        bg2,
        tx2,
        accent1,
        accent2,
        accent3,
        accent4,
        accent5,
        accent6,
        hlink,
        folHlink,
        phClr,
        dk1,
        lt1,
        dk2,
        lt2,
    }
}
