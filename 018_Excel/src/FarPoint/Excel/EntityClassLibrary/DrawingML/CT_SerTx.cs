/*
 * Binds a series name element for XmlSerializer, which fills Item from whichever of the two child
 * elements is present.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The name of a series: a string reference or a literal.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_SerTx
    {
        /// <summary>
        /// Item holds a CT_StrRef for strRef or a string for v, so readers must test its type; null
        /// means neither child is present.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("strRef", typeof(CT_StrRef))]
        [System.Xml.Serialization.XmlElementAttribute("v", typeof(System.String))]
        public object Item;
    }
}
