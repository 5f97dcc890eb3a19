/*
 * Maps a fill element that holds one child of one of two kinds.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A fill: a pattern or a gradient.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Fill
    {
        /// <summary>
        /// XmlSerializer picks the element name from the runtime type: a CT_GradientFill is written
        /// as gradientFill and a CT_PatternFill as patternFill. On read, Item gets the matching
        /// type, so callers must test its type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("gradientFill", typeof(CT_GradientFill))]
        [System.Xml.Serialization.XmlElementAttribute("patternFill", typeof(CT_PatternFill))]
        public object Item;
    }
}
