/*
 * Each attribute is a bool or uint field paired with a Specified flag that XmlSerializer consults.
 * A flag left false drops its attribute from the output even when the value field is set, and
 * reading an attribute sets its flag to true. An attribute absent from the file leaves its field
 * at false or 0 and its flag false.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A workbook window.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_BookView
    {
        [System.Xml.Serialization.XmlAttributeAttribute("showHorizontalScroll")]
        public bool showHorizontalScroll;
        /// <summary>
        /// Must be set to true alongside showHorizontalScroll for the value to be written; a false
        /// value with this flag unset produces no attribute at all.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showHorizontalScrollSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("showVerticalScroll")]
        public bool showVerticalScroll;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showVerticalScrollSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("showSheetTabs")]
        public bool showSheetTabs;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showSheetTabsSpecified;

        /// <summary>
        /// A uint, so a negative number or one above 4294967295 in the file makes deserialization
        /// fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("tabRatio")]
        public uint tabRatio;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tabRatioSpecified;

        /// <summary>
        /// Uses the same value and Specified pairing as the fields above.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("firstSheet")]
        public uint firstSheet;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool firstSheetSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("activeTab")]
        public uint activeTab;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool activeTabSpecified;
    }
}
