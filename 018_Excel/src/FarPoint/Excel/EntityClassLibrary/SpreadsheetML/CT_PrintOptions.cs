/*
 * Maps the printOptions element of a sheet as four booleans, each paired with a Specified flag.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Print options of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PrintOptions
    {
        /// <summary>
        /// The flag decides whether the attribute is written, so setting horizontalCentered to true
        /// on its own writes nothing. The serializer sets the flag to true when it reads the
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("horizontalCentered")]
        public bool horizontalCentered;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool horizontalCenteredSpecified;

        /// <summary>
        /// verticalCentered follows the same rule: it is written only when
        /// verticalCenteredSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("verticalCentered")]
        public bool verticalCentered;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool verticalCenteredSpecified;

        /// <summary>
        /// headings is written only with headingsSpecified true, whatever its value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("headings")]
        public bool headings;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool headingsSpecified;

        /// <summary>
        /// On read, gridLines false with the flag false means the attribute was absent, while false
        /// with the flag true means the file stated false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("gridLines")]
        public bool gridLines;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool gridLinesSpecified;
    }
}
