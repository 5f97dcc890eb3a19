/*
 * border children fill the array in document order. count is a separate attribute, set
 * independently of the array and written only while countSpecified is true. For example, three
 * border elements with countSpecified left false produce no count attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The borders of a workbook.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Borders
    {
        [System.Xml.Serialization.XmlElementAttribute("border")]
        public CT_Border[] border;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
