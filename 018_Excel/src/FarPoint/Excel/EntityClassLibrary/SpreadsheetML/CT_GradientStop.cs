/*
 * Maps one stop of a gradient: the colour at that point and its position along the gradient.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A stop of a gradient fill.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_GradientStop
    {
        [System.Xml.Serialization.XmlElementAttribute("color")]
        public CT_Color color;

        /// <summary>
        /// position has no Specified flag or default, so it is always written, even when it is 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("position")]
        public double position;
    }
}
