/*
 * Maps a font child that holds one integer in val; CT_Font and CT_RPrElt use it for both family
 * and charset.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A font property holding a number.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_IntProperty
    {
        /// <summary>
        /// The value is always written, and a missing attribute reads as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public int val;
    }
}
