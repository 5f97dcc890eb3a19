/*
 * Maps a theme's style matrix: a wrapped list of fill styles, a wrapped list of line styles and a
 * name attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The fill, line, effect and background fill styles of a theme, referred to by index from shape styles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_StyleMatrix
    {
        /// <summary>
        /// Wrapped in one fillStyleLst element, where each item's runtime type picks its element
        /// name. For example, a CT_SolidColorFillProperties item writes solidFill. Items of any
        /// other type make the serializer throw. On reading, items come back as the matching types
        /// in document order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("fillStyleLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("noFill", typeof(CT_NoFillProperties), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("solidFill", typeof(CT_SolidColorFillProperties), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("gradFill", typeof(CT_GradientFillProperties), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("blipFill", typeof(CT_BlipFillProperties), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("pattFill", typeof(CT_PatternFillProperties), IsNullable=false)]
        public object[] fillStyleLst;

        /// <summary>
        /// Wrapped in one lnStyleLst element with an ln child per item.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("lnStyleLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ln", IsNullable=false)]
        public CT_LineProperties[] lnStyleLst;

        /// <summary>
        /// The initializer and DefaultValue are both empty. An empty name is not written, and a
        /// missing one reads as an empty string rather than null.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name = "";
    }
}
