/*
 * Lists the black-and-white modes, each written by member name. A field of this type left unset
 * holds clr, the first member.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Black and white rendering mode of a shape.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_BWMode
    {
        clr,
        auto,
        gray,
        ltGray,
        invGray,
        grayWhite,
        blackGray,
        blackWhite,
        black,
        white,
        hidden,
    }
}
