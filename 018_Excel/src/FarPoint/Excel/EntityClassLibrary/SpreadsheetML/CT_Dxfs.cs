/*
 * Maps the list of differential formats, which conditional formatting rules refer to by position
 * through dxfId.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The differential formats of a workbook.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Dxfs
    {
        /// <summary>
        /// One dxf element per entry; position in this array is the value a rule's dxfId uses.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dxf")]
        public Dxf[] dxf;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        /// <summary>
        /// count is written only when this flag is true. Nothing here keeps count equal to the
        /// length of dxf.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
