/*
 * Maps the rPr run properties of rich text, using the same choice layout as CT_Font. Items holds
 * each property object in document order, and ItemsElementName holds, at the same index, the
 * element name that entry stands for.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The font of a run of rich text, in the same form as a font.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_RPrElt
    {
        /// <summary>
        /// The names and types match CT_Font exactly, and both classes use ItemsChoiceType, so a
        /// name value means the same element in either class. The object type alone cannot fix the
        /// name: all seven booleans are CT_BooleanProperty, name and rFont are CT_FontName, and
        /// family and charset are CT_IntProperty. To mark a run bold, Items holds a
        /// CT_BooleanProperty and ItemsElementName holds the entry for b at the same index.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("b", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("i", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("strike", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("condense", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("extend", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("outline", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("shadow", typeof(CT_BooleanProperty))]
        [System.Xml.Serialization.XmlElementAttribute("u", typeof(CT_UnderlineProperty))]
        [System.Xml.Serialization.XmlElementAttribute("vertAlign", typeof(CT_VerticalAlignFontProperty))]
        [System.Xml.Serialization.XmlElementAttribute("sz", typeof(CT_FontSize))]
        [System.Xml.Serialization.XmlElementAttribute("color", typeof(CT_Color))]
        [System.Xml.Serialization.XmlElementAttribute("name", typeof(CT_FontName))]
        [System.Xml.Serialization.XmlElementAttribute("rFont", typeof(CT_FontName))]
        [System.Xml.Serialization.XmlElementAttribute("family", typeof(CT_IntProperty))]
        [System.Xml.Serialization.XmlElementAttribute("charset", typeof(CT_IntProperty))]
        [System.Xml.Serialization.XmlElementAttribute("scheme", typeof(CT_FontScheme))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items;

        /// <summary>
        /// Not written as an element itself; on read it is filled in step with Items, one entry for
        /// each element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName;
    }
}
