/*
 * Maps an effectLst element that holds one effect: an outer shadow.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The effects of a shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_EffectList
    {
        /// <summary>
        /// If this is null while the list is set, an empty effectLst is written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("outerShdw")]
        public CT_OuterShadowEffect outerShdw;
    }
}
