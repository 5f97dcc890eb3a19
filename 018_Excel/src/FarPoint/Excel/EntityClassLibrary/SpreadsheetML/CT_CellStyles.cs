/*
 * Maps the list of named styles, along with an optional count attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The named cell styles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellStyles
    {
        /// <summary>
        /// One cellStyle element per entry, written in array order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cellStyle")]
        public CT_CellStyle[] cellStyle;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        /// <summary>
        /// count is written only when this flag is true. Nothing here keeps count equal to the
        /// length of cellStyle.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
