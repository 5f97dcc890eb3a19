/*
 * Wraps exactly one category source element, kept in Item as one of five types.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The categories of a series: a reference or literal strings or numbers.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_AxDataSource
    {
        /// <summary>
        /// On reading, the element name picks the type stored in Item. On writing, Item's runtime
        /// type picks the name, for example a CT_StrRef becomes strRef. Null writes no child, and
        /// an unlisted type makes serialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("multiLvlStrRef", typeof(CT_MultiLvlStrRef))]
        [System.Xml.Serialization.XmlElementAttribute("numLit", typeof(CT_NumData))]
        [System.Xml.Serialization.XmlElementAttribute("numRef", typeof(CT_NumRef))]
        [System.Xml.Serialization.XmlElementAttribute("strLit", typeof(CT_StrData))]
        [System.Xml.Serialization.XmlElementAttribute("strRef", typeof(CT_StrRef))]
        public object Item;
    }
}
