/*
 * Maps the alignment attributes of a cell format. Each value is paired with a bool flag that
 * XmlSerializer uses to decide whether the attribute exists. On read, a flag becomes true only for
 * an attribute found in the XML. On write, a value is emitted only when its flag is true, so code
 * that sets a value must also set its flag or the value is silently dropped.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The alignment of a cell format.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellAlignment
    {
        [System.Xml.Serialization.XmlAttributeAttribute("horizontal")]
        public ST_HorizontalAlignment horizontal;
        /// <summary>
        /// If this flag is false, horizontal is not written, and after a read its enum default
        /// cannot be told from an explicit value. Every field below uses the same pairing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool horizontalSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("vertical")]
        public ST_VerticalAlignment vertical;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool verticalSpecified;

        /// <summary>
        /// Unsigned, so a negative rotation cannot be held in this field.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("textRotation")]
        public uint textRotation;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool textRotationSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("wrapText")]
        public bool wrapText;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wrapTextSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("indent")]
        public uint indent;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool indentSpecified;

        /// <summary>
        /// The only signed number in this type, so unlike indent it can hold a negative relative
        /// indent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("relativeIndent")]
        public int relativeIndent;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool relativeIndentSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("justifyLastLine")]
        public bool justifyLastLine;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool justifyLastLineSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("shrinkToFit")]
        public bool shrinkToFit;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shrinkToFitSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("readingOrder")]
        public uint readingOrder;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool readingOrderSpecified;
    }
}
