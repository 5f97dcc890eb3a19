/*
 * Maps the mergeCells list of a sheet, with one CT_MergeCell for each element, kept in order.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The merged areas of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_MergeCells
    {
        [System.Xml.Serialization.XmlElementAttribute("mergeCell")]
        public CT_MergeCell[] mergeCell;

        /// <summary>
        /// count is written only when countSpecified is true and is not computed from mergeCell. A
        /// writer therefore sets count and the flag itself.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
