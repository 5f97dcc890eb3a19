/*
 * Carries one bool in the val attribute, starting at true.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A font property that is on or off.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_BooleanProperty
    {
        /// <summary>
        /// DefaultValue(true) makes XmlSerializer omit val when it is true, so only false is
        /// written, and an element without val reads back as true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool val = true;
    }
}
