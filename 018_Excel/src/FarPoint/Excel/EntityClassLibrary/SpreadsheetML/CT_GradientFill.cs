/*
 * Maps a gradientFill element: its stop children in document order and its angle in degree.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A gradient fill.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_GradientFill
    {
        [System.Xml.Serialization.XmlElementAttribute("stop")]
        public CT_GradientStop[] stop;

        /// <summary>
        /// DefaultValue and the initializer both give 0. A degree of 0 is therefore left out when
        /// written, and a missing attribute reads back as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("degree")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double degree = 0D;
    }
}
