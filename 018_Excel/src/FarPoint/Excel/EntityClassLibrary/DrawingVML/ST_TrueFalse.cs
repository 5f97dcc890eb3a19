/*
 * Accepts the short forms t and f as well as the words true and false, so either spelling in a
 * file reads back to a distinct member.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public enum ST_TrueFalse
    {
        t,
        f,
        /// <summary>
        /// The @ escapes the C# keywords; XmlEnum keeps the XML text as plain true and false.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("true")]
        @true,
        [System.Xml.Serialization.XmlEnumAttribute("false")]
        @false,
    }
}
