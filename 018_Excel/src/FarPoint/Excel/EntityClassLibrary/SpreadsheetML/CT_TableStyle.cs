/*
 * Maps one tableStyle element: its tableStyleElement children repeat directly into one array, and
 * pivot, table and count are written only when their Specified flags are true.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A table style.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_TableStyle
    {
        /// <summary>
        /// Each element's dxfId indexes the stylesheet's dxfs list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tableStyleElement")]
        public CT_TableStyleElement[] tableStyleElement;

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        [System.Xml.Serialization.XmlAttributeAttribute("pivot")]
        public bool pivot;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pivotSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("table")]
        public bool table;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tableSpecified;

        /// <summary>
        /// count is kept as read and not derived from the array length, so adding elements without
        /// updating it leaves the two out of step.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
