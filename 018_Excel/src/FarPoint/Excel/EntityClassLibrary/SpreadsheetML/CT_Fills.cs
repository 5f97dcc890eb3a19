/*
 * Maps the list of fills, which formats refer to by position, along with an optional count.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The fills of a workbook.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Fills
    {
        /// <summary>
        /// One fill element per entry, written in array order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("fill")]
        public CT_Fill[] fill;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        /// <summary>
        /// count is written only when this flag is true. Nothing here keeps count equal to the
        /// length of fill.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
