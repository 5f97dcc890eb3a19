/*
 * Maps a solid fill that can hold a scheme colour, an sRGB colour, or both.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A solid fill by a theme colour.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SolidColorFillProperties
    {
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor schemeClr;

        /// <summary>
        /// If both schemeClr and srgbClr are non-null, both are written, with schemeClr first.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("srgbClr")]
        public CT_SRgbColor srgbClr;
    }
}
