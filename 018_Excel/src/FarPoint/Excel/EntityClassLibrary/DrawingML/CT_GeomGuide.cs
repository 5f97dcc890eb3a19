/*
 * Maps one gd element, a name and formula pair used in a guide list.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A named shape guide with its formula.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GeomGuide
    {
        /// <summary>
        /// The guide name that formulas and the text rectangle can refer to.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        /// <summary>
        /// The formula text, kept as a string and not evaluated here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("fmla")]
        public string fmla;
    }
}
