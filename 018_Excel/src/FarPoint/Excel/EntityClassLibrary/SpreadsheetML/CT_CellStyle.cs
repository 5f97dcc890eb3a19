/*
 * Maps one named style: its name, the index of its format, and an optional built-in id and hidden
 * flag.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A named cell style.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellStyle
    {
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        /// <summary>
        /// Index into the style formats list held by CT_CellStyleXfs. It has no Specified partner,
        /// so it is always written, even as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("xfId")]
        public uint xfId;

        [System.Xml.Serialization.XmlAttributeAttribute("builtinId")]
        public uint builtinId;
        /// <summary>
        /// Set to true to write builtinId. After a read it is true only when the attribute was
        /// present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool builtinIdSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified;
    }
}
