/*
 * Maps a style reference: an index attribute with an optional style colour child.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A line, fill or effect reference of a chart style entry.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    public class CT_StyleReference
    {
        [System.Xml.Serialization.XmlElementAttribute("styleClr")]
        public CT_StyleColor styleClr;

        /// <summary>
        /// idx has no Specified flag, so it is always written, 0 when unset.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int idx;
    }
}
