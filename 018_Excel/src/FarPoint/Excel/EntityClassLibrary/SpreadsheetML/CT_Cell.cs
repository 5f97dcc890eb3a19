/*
 * Maps one cell element for XmlSerializer. Child elements carry the formula, the value text and
 * the inline rich text. Attributes carry the cell reference, the format index and the value type.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A cell: its formula, value or inline string, reference, format index and value type.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Cell
    {
        [System.Xml.Serialization.XmlElementAttribute("f")]
        public CT_CellFormula f;

        [System.Xml.Serialization.XmlElementAttribute("v")]
        public string v;

        /// <summary>
        /// Prefixed with @ because is is a C# keyword; the element name in the XML stays is.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("is")]
        public CT_Rst @is;

        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public string r;

        /// <summary>
        /// Index into the cell formats list. XmlSerializer leaves the attribute out when it is 0,
        /// and an absent attribute reads back as 0 through the initializer.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("s")]
        [System.ComponentModel.DefaultValueAttribute(0u)]
        public uint s = 0u;

        /// <summary>
        /// Follows the same default handling as s: the type is written only when it differs from n,
        /// and an absent attribute reads back as n.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        [System.ComponentModel.DefaultValueAttribute(ST_CellType.n)]
        public ST_CellType t = ST_CellType.n;
    }
}
