/*
 * Maps one mergeCell element; ref holds the merged range as a reference string, which is not
 * parsed here.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A merged area.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_MergeCell
    {
        [System.Xml.Serialization.XmlAttributeAttribute("ref")]
        public string @ref;
    }
}
