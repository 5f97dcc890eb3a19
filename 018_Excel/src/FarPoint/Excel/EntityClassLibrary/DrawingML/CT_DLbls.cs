/*
 * Maps a dLbls element whose children come in a mixed sequence. Items holds the values and
 * ItemsElementName names them, so the two arrays work as a pair.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The data labels of a series.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_DLbls
    {
        /// <summary>
        /// The element name of each item comes from the entry at the same index in
        /// ItemsElementName. Both arrays must be the same length and stay in step. For example,
        /// Items[0] as a CT_Boolean with ItemsElementName[0] set to showVal writes showVal, while
        /// separator items are plain strings.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("numFmt", typeof(CT_NumFmt))]
        [System.Xml.Serialization.XmlElementAttribute("txPr", typeof(CT_TextBody))]
        [System.Xml.Serialization.XmlElementAttribute("showLegendKey", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("showVal", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("showCatName", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("showSerName", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("showPercent", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("showBubbleSize", typeof(CT_Boolean))]
        [System.Xml.Serialization.XmlElementAttribute("separator", typeof(System.String))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType2[] ItemsElementName;
    }
}
