/*
 * Maps four inset attributes, l, t, r and b. Each defaults to 0: it reads as 0 when absent and is
 * left out on writing when 0.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Insets of a rectangle, in thousandths of a percent.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_RelativeRect
    {
        /// <summary>
        /// The initializer and DefaultValue must agree. The initializer gives 0 when the attribute
        /// is missing, and DefaultValue makes the serializer skip it when it is 0. For example,
        /// l=5000 writes l="5000", while l=0 writes nothing.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("l")]
        public int l = 0;

        /// <summary>
        /// Same default rule as l.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        public int t = 0;

        /// <summary>
        /// Same default rule as l.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public int r = 0;

        /// <summary>
        /// Same default rule as l.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("b")]
        public int b = 0;
    }
}
