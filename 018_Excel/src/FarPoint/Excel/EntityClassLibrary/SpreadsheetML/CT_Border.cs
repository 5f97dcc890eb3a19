/*
 * Each side is an optional CT_BorderPr child element, written only while its field is not null.
 * diagonalUp and diagonalDown rely on Specified flags, while outline relies on DefaultValue(true).
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A border: its sides and diagonals.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Border
    {
        /// <summary>
        /// XmlSerializer emits child elements in field declaration order (left, right, top, bottom,
        /// diagonal, vertical, horizontal), so reordering these fields changes the output order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("left")]
        public CT_BorderPr left;

        [System.Xml.Serialization.XmlElementAttribute("right")]
        public CT_BorderPr right;

        [System.Xml.Serialization.XmlElementAttribute("top")]
        public CT_BorderPr top;

        [System.Xml.Serialization.XmlElementAttribute("bottom")]
        public CT_BorderPr bottom;

        [System.Xml.Serialization.XmlElementAttribute("diagonal")]
        public CT_BorderPr diagonal;

        [System.Xml.Serialization.XmlElementAttribute("vertical")]
        public CT_BorderPr vertical;

        [System.Xml.Serialization.XmlElementAttribute("horizontal")]
        public CT_BorderPr horizontal;

        [System.Xml.Serialization.XmlAttributeAttribute("diagonalUp")]
        public bool diagonalUp;
        /// <summary>
        /// Must be true for diagonalUp to be written; reading the attribute sets it to true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diagonalUpSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("diagonalDown")]
        public bool diagonalDown;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diagonalDownSpecified;

        /// <summary>
        /// Starts true and is written only when false; a border element without outline reads as
        /// true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("outline")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool outline = true;
    }
}
