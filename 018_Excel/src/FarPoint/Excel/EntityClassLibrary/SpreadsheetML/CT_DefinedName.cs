/*
 * Maps a defined name. The element text is its formula, and the attributes give the name, an
 * optional sheet scope and a hidden flag.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A defined name and its formula.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_DefinedName
    {
        /// <summary>
        /// Read from the element's text, so the formula is the content between the tags.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        /// <summary>
        /// An index identifying a sheet, written only when localSheetIdSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("localSheetId")]
        public uint localSheetId;
        /// <summary>
        /// When false, the name is written with no sheet scope, and a localSheetId of 0 is not
        /// emitted.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool localSheetIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified;
    }
}
