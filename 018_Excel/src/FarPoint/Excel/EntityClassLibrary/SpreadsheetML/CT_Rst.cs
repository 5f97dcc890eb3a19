/*
 * Maps a string item holding plain text in t, runs of rich text in r, or both, as the XML has
 * them.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A string, plain or as runs of rich text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Rst
    {
        [System.Xml.Serialization.XmlElementAttribute("t")]
        public string t;

        /// <summary>
        /// Each run carries its own font; a null array writes no r elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("r")]
        public CT_RElt[] r;
    }
}
