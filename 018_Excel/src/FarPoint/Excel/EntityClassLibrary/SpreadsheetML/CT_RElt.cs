/*
 * Maps one r run of rich text: an optional font in rPr, followed by the text in t.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A run of rich text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_RElt
    {
        [System.Xml.Serialization.XmlElementAttribute("rPr")]
        public CT_RPrElt rPr;

        /// <summary>
        /// A null t leaves the text element out, and a null rPr leaves the run without its own font
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("t")]
        public string t;
    }
}
