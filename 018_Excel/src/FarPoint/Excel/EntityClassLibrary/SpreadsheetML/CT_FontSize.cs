/*
 * Maps the sz element of a font or run, holding the size as a double in val.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A font size in points.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_FontSize
    {
        /// <summary>
        /// There is no Specified flag, so the size is always written, and a missing attribute reads
        /// as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public double val;
    }
}
