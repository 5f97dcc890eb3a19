/*
 * Maps the list of cell formats that cells point to through their s index, along with an optional
 * count.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The cell formats; a cell refers to one by its index.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellXfs
    {
        /// <summary>
        /// Position in this array is the value of a cell's s; for example, s = 2 selects the third
        /// entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("xf")]
        public CT_Xf[] xf;

        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        /// <summary>
        /// count is written only when this flag is true. Nothing here keeps count equal to the
        /// length of xf.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;
    }
}
