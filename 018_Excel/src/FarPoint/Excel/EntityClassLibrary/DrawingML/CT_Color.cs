/*
 * Holds a colour for XmlSerializer, with one field per colour element. The class does not stop
 * more than one field from being set. Any field left null is not written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A colour given in one of six forms.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Color
    {
        /// <summary>
        /// A colour given as scaled RGB percentages.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("scrgbClr")]
        public CT_ScRgbColor scrgbClr;

        /// <summary>
        /// A colour given as a hex RGB value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("srgbClr")]
        public CT_SRgbColor srgbClr;

        /// <summary>
        /// A colour given as hue, saturation and luminance.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hslClr")]
        public CT_HslColor hslClr;

        /// <summary>
        /// A system colour of the platform.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sysClr")]
        public CT_SystemColor sysClr;

        /// <summary>
        /// A theme slot colour, which can only be turned into RGB against a theme.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor schemeClr;

        /// <summary>
        /// A colour named from the preset list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("prstClr")]
        public CT_PresetColor prstClr;
    }
}
