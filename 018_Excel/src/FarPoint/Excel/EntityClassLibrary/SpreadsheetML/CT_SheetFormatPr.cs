/*
 * Maps the sheetFormatPr element of a sheet: base and default column width, default row height,
 * two height flags, and the outline levels of rows and columns.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Default row height and column width of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SheetFormatPr
    {
        /// <summary>
        /// Every attribute except defaultRowHeight has a Specified flag that decides whether it is
        /// written and that is set when it is read.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("baseColWidth")]
        public uint baseColWidth;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool baseColWidthSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("defaultColWidth")]
        public double defaultColWidth;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool defaultColWidthSpecified;

        /// <summary>
        /// defaultRowHeight has no flag, so it is always written, as 0 if it was never set.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("defaultRowHeight")]
        public double defaultRowHeight;

        /// <summary>
        /// customHeight and zeroHeight are written only when their flags are true, whatever their
        /// values.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("customHeight")]
        public bool customHeight;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool customHeightSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("zeroHeight")]
        public bool zeroHeight;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zeroHeightSpecified;

        /// <summary>
        /// The outline levels are bytes, so each holds 0 to 255.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("outlineLevelRow")]
        public byte outlineLevelRow;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outlineLevelRowSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("outlineLevelCol")]
        public byte outlineLevelCol;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outlineLevelColSpecified;
    }
}
