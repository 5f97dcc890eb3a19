/*
 * Maps chartex shape properties: the fill choices and a line, each an optional child element.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The fill of a chart element: solid or gradient.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ShapeProperties
    {
        /// <summary>
        /// Each non-null fill field is written as its own element, in the order solidFill,
        /// gradFill, noFill; setting more than one writes them all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill;

        [System.Xml.Serialization.XmlElementAttribute("gradFill")]
        public CT_GradientFillProperties gradFill;

        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill;

        [System.Xml.Serialization.XmlElementAttribute("ln")]
        public CT_LineProperties ln;
    }
}
