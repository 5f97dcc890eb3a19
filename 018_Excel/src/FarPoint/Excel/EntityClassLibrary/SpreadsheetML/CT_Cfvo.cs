/*
 * Maps one threshold: its kind, an optional value string, and whether the comparison includes the
 * value itself.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A threshold of a color scale, data bar or icon set rule.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Cfvo
    {
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_CfvoType type;

        /// <summary>
        /// Kept as a string, so the value is stored exactly as read. A null leaves the attribute
        /// out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public string val;

        /// <summary>
        /// Defaults to true, so the attribute is written only when it is false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("gte")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool gte = true;
    }
}
