/*
 * Maps a row element of sheet data: its c cells in document order and eight optional attributes.
 * Each attribute has a Specified flag that decides whether it is written and that is set when it
 * is read. A field changed without its flag is silently dropped on write.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A row: its cells, height, format and visibility.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Row
    {
        [System.Xml.Serialization.XmlElementAttribute("c")]
        public CT_Cell[] c;

        /// <summary>
        /// r is the row number as stored in the file. With rSpecified false it is not written, and
        /// a reader sees 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public uint r;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rSpecified;

        /// <summary>
        /// s and customFormat are separate attributes with separate flags; setting s alone leaves
        /// customFormat unwritten.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("s")]
        public uint s;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("customFormat")]
        public bool customFormat;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool customFormatSpecified;

        /// <summary>
        /// Marking a height as custom takes four assignments: ht, htSpecified, customHeight and
        /// customHeightSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ht")]
        public double ht;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool htSpecified;

        /// <summary>
        /// hidden is written only with hiddenSpecified true, so a false value can be stated or left
        /// out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("customHeight")]
        public bool customHeight;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool customHeightSpecified;

        /// <summary>
        /// outlineLevel is a byte, so it holds 0 to 255.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("outlineLevel")]
        public byte outlineLevel;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outlineLevelSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("collapsed")]
        public bool collapsed;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool collapsedSpecified;
    }
}
