/*
 * Maps a headerFooter element that carries only the odd-page header and footer, each as the text
 * of its element.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Header and footer of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_HeaderFooter
    {
        /// <summary>
        /// A null string leaves the element out, while an empty string writes an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("oddHeader")]
        public string oddHeader;

        [System.Xml.Serialization.XmlElementAttribute("oddFooter")]
        public string oddFooter;
    }
}
