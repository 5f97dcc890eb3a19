/*
 * Binds a chart title's text for XmlSerializer, which picks Item's type from the child element's
 * name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The text of a title: rich text or a string reference.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Tx
    {
        /// <summary>
        /// Item is a CT_TextBody for rich or a CT_StrRef for strRef; any other type fails
        /// serialization, and null writes neither element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("rich", typeof(CT_TextBody))]
        [System.Xml.Serialization.XmlElementAttribute("strRef", typeof(CT_StrRef))]
        public object Item;
    }
}
