/*
 * Maps a font's u element, whose single val attribute picks the underline kind.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The underline of a font.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_UnderlineProperty
    {
        /// <summary>
        /// A u element without val reads as single, and single is not written, so a single
        /// underline saves as a bare u element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        [System.ComponentModel.DefaultValueAttribute(ST_UnderlineValues.single)]
        public ST_UnderlineValues val = ST_UnderlineValues.single;
    }
}
