/*
 * Maps a color scale as two parallel lists: the thresholds first, then the colors.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A color scale rule: two or three thresholds and their colors.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_ColorScale
    {
        [System.Xml.Serialization.XmlElementAttribute("cfvo")]
        public CT_Cfvo[] cfvo;

        /// <summary>
        /// Paired with cfvo by position, so the color at index i belongs to threshold i. Nothing
        /// here checks that the two lengths match.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("color")]
        public CT_Color[] color;
    }
}
