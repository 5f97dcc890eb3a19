/*
 * Serializes to an Override element with ContentType and PartName attributes named after the
 * properties; CT_Types holds these entries alongside CT_Default ones.
 */
namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>The content type of one part, by part name.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Override
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ContentType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PartName { get; set; }
    }
}
