/*
 * Maps the formula element of a cell. The element text is the formula, and the attributes give its
 * kind, the range it covers and its shared index.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The formula of a cell.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellFormula
    {
        /// <summary>
        /// Taken from the element's text content, the characters between the tags, rather than from
        /// a child element.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;

        /// <summary>
        /// Written only when not normal; an absent attribute reads back as normal.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        [System.ComponentModel.DefaultValueAttribute(ST_CellFormulaType.normal)]
        public ST_CellFormulaType t = ST_CellFormulaType.normal;

        [System.Xml.Serialization.XmlAttributeAttribute("ref")]
        public string @ref;

        [System.Xml.Serialization.XmlAttributeAttribute("si")]
        public uint si;
        /// <summary>
        /// Must be true for si to be written. This flag is what tells a real 0 apart from an absent
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool siSpecified;
    }
}
