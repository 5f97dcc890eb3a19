/*
 * Maps one icon choice of a custom icon set. Its type lives in the extension namespace rather than
 * the main one, so it serializes under that namespace.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The icon of one threshold of a custom icon set (2010 extension).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_CfIcon
    {
        [System.Xml.Serialization.XmlAttributeAttribute("iconSet")]
        public ST_IconSetType iconSet;

        /// <summary>
        /// Neither attribute has a Specified flag or a default, so both are always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("iconId")]
        public uint iconId;
    }
}
