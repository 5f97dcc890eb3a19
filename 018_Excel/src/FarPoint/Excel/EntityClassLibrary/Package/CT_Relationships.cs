/*
 * The Relationships root holds one Relationship child per array entry, in array order; while the
 * array is null the root is written with no children.
 */
namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>A relationships part (.rels).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/relationships")]
    [System.Xml.Serialization.XmlRootAttribute("Relationships", Namespace="http://schemas.openxmlformats.org/package/2006/relationships", IsNullable=false)]
    public class CT_Relationships
    {
        [System.Xml.Serialization.XmlElementAttribute("Relationship")]
        public CT_Relationship[] Relationship { get; set; }
    }
}
