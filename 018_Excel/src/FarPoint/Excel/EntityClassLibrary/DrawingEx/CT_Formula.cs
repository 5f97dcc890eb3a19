/*
 * Maps a formula element: the formula text is the element's content, and dir is an attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A formula of a data dimension or of a text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Formula
    {
        /// <summary>
        /// dir has no Specified flag, so it is always written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_FormulaDirection dir;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
}
