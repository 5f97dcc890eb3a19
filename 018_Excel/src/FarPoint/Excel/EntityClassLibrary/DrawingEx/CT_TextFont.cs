/*
 * Maps a font by its typeface name and a charset attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A font of a text run.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TextFont
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string typeface;

        /// <summary>
        /// charset has no Specified flag, so it is always written, 0 when unset; a null typeface is
        /// omitted.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte charset;
    }
}
