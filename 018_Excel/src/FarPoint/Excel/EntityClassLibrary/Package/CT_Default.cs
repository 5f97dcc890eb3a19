/*
 * Maps to a Default element whose Extension and ContentType are XML attributes named after the
 * properties; XmlSerializer leaves out either attribute while its property is null.
 */
namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>The content type of every part with a given extension.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Default
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Extension { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ContentType { get; set; }
    }
}
