/*
 * Maps text data as a list of formula and literal children.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>Text as a formula or a literal value.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TextData
    {
        /// <summary>
        /// CT_Formula entries become "f" elements and strings become "v" elements, in array order;
        /// other types fail to serialize.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f", typeof(CT_Formula))]
        [System.Xml.Serialization.XmlElementAttribute("v", typeof(System.String))]
        public object[] Items;
    }
}
