/*
 * Default and Override children are read into one object array, each entry becoming a CT_Default
 * or CT_Override chosen by element name, so their document order is kept; on writing, each entry's
 * runtime type picks its element name, and an entry of any other type makes serialization fail.
 */
namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    /// <summary>The [Content_Types].xml part: the default and override entries, in order.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    [System.Xml.Serialization.XmlRootAttribute("Types", Namespace="http://schemas.openxmlformats.org/package/2006/content-types", IsNullable=false)]
    public class CT_Types
    {
        [System.Xml.Serialization.XmlElementAttribute("Default", typeof(CT_Default))]
        [System.Xml.Serialization.XmlElementAttribute("Override", typeof(CT_Override))]
        public object[] Items { get; set; }
    }
}
