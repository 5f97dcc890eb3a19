/*
 * Maps an HSL colour for XmlSerializer: the hue, sat and lum attributes plus any number of alpha
 * child elements.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A colour by hue, saturation and luminance.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_HslColor
    {
        /// <summary>
        /// Each array entry is written as one alpha element, and a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        [System.Xml.Serialization.XmlAttributeAttribute("hue")]
        public int hue;

        /// <summary>
        /// sat and lum are kept as strings and written as given. hue is an int with no Specified
        /// flag, so it is always written, even when 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("sat")]
        public string sat;

        [System.Xml.Serialization.XmlAttributeAttribute("lum")]
        public string lum;
    }
}
