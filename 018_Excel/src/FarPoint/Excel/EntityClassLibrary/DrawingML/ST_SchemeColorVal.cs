/*
 * Theme colour slot names written as they stand, including phClr, with the dk1, lt1, dk2 and lt2
 * slots listed last. A field of this type left unset holds bg1.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Theme colour slots.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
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
