/*
 * Maps a font reference in the 2012 chartStyle namespace: an optional schemeClr child and an idx
 * attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The font reference of a chart style entry.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    public class CT_FontReference1
    {
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor schemeClr;

        /// <summary>
        /// idx has no Specified flag, so it is always written, with the enum's zero value if never
        /// set.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_FontCollectionIndex idx;
    }
}
