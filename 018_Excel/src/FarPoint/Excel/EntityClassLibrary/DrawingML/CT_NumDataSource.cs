/*
 * Lets a series value source hold either literal numbers or a reference with its cache, chosen by
 * element name.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The numbers of a series: a reference or literal numbers.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_NumDataSource
    {
        /// <summary>
        /// Holds a CT_NumData for numLit or a CT_NumRef for numRef. The runtime type picks the
        /// element name on write, so callers test the type after reading.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("numLit", typeof(CT_NumData))]
        [System.Xml.Serialization.XmlElementAttribute("numRef", typeof(CT_NumRef))]
        public object Item;
    }
}
