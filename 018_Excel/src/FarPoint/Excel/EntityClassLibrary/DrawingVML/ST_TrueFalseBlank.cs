namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>A true/false value of the client data of a VML shape, which may also be left blank.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:excel")]
    public enum ST_TrueFalseBlank
    {
        [System.Xml.Serialization.XmlEnumAttribute("true")]
        @true,
        t,
        [System.Xml.Serialization.XmlEnumAttribute("false")]
        @false,
        f,
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        True,
        False,
    }
}
