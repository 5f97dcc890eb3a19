/*
 * Serializes as a Relationship element whose values are all attributes; Target and Type are typed
 * anyURI and Id is typed xsd:ID, so ids must be valid XML names.
 */
namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>A relationship of a part: its id, type, target and whether the target is outside the package.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/relationships")]
    public class CT_Relationship
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TargetMode TargetMode { get; set; }

        /// <summary>
        /// XmlSerializer writes TargetMode only while this is true and sets it true when the
        /// attribute is read; left false, even an External mode, the enum's default, is not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TargetModeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Target { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
        public string Id { get; set; }
    }
}
