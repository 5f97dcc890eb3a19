/*
 * Maps the tableStyles element of the stylesheet, with its tableStyle children in one array and
 * the default style names as attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The table styles of a workbook.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_TableStyles
    {
        [System.Xml.Serialization.XmlElementAttribute("tableStyle")]
        public CT_TableStyle[] tableStyle;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;

        /// <summary>
        /// defaultTableStyle and defaultPivotStyle are plain names, written only when not null,
        /// with no check against the tableStyle list.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("defaultTableStyle")]
        public string defaultTableStyle;

        [System.Xml.Serialization.XmlAttributeAttribute("defaultPivotStyle")]
        public string defaultPivotStyle;
    }
}
