/*
 * Maps one xf element: a cell format built from ids into the stylesheet's lists plus optional
 * alignment and protection children. Every id and flag has a Specified partner, written only when
 * it is true and set on read when the attribute appears. Clone gives a shallow copy, so a new
 * format can be derived from an existing one without changing the original's ids and flags.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A cell format: the ids of its number format, font, fill and border, its alignment and protection.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Xf
    {
        [System.Xml.Serialization.XmlElementAttribute("alignment")]
        public CT_CellAlignment alignment;

        [System.Xml.Serialization.XmlElementAttribute("protection")]
        public CT_CellProtection protection;

        /// <summary>
        /// numFmtId picks a built-in format or an entry of numFmts; fontId, fillId and borderId
        /// index fonts, fills and borders, so fontId 2 means the third font.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("numFmtId")]
        public uint numFmtId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numFmtIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("fontId")]
        public uint fontId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fontIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("fillId")]
        public uint fillId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fillIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("borderId")]
        public uint borderId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool borderIdSpecified;

        /// <summary>
        /// xfId indexes cellStyleXfs, linking a cell format to its named style's format.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("xfId")]
        public uint xfId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xfIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("quotePrefix")]
        public bool quotePrefix;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool quotePrefixSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("pivotButton")]
        public bool pivotButton;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pivotButtonSpecified;

        /// <summary>
        /// Each apply flag is separate from its id: setting fontId without applyFont and
        /// applyFontSpecified writes the id with no applyFont attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("applyNumberFormat")]
        public bool applyNumberFormat;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyNumberFormatSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("applyFont")]
        public bool applyFont;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyFontSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("applyFill")]
        public bool applyFill;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyFillSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("applyBorder")]
        public bool applyBorder;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyBorderSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("applyAlignment")]
        public bool applyAlignment;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyAlignmentSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("applyProtection")]
        public bool applyProtection;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyProtectionSpecified;

        /// <summary>A copy of the format; alignment and protection are shared.</summary>
        public CT_Xf Clone()
        {
            // MemberwiseClone copies every id, flag and Specified field by value; after assigning
            // a new CT_CellAlignment to the clone's alignment the original keeps its own, but
            // changing a member of the shared alignment object shows in both.
            return (CT_Xf)MemberwiseClone();
        }
    }
}
