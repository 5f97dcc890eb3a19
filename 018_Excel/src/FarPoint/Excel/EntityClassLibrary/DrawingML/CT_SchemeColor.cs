/*
 * Maps a theme colour: repeated tint, shade, alpha, lumMod and lumOff children, then the val
 * attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A theme colour, with optional tint, shade, alpha and luminance transforms.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_SchemeColor
    {
        /// <summary>
        /// Each transform array writes one element per item with no wrapper. Output is grouped by
        /// field in the order tint, shade, alpha, lumMod, lumOff, so a read sequence such as lumMod
        /// then tint is written back as tint then lumMod.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tint")]
        public CT_PositiveFixedPercentage[] tint;

        [System.Xml.Serialization.XmlElementAttribute("shade")]
        public CT_PositiveFixedPercentage[] shade;

        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        /// <summary>
        /// lumMod and lumOff use the signed percentage type, unlike the three fields above.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lumMod")]
        public CT_Percentage[] lumMod;

        [System.Xml.Serialization.XmlElementAttribute("lumOff")]
        public CT_Percentage[] lumOff;

        /// <summary>
        /// No Specified flag, so val is always written, as the enum's zero value when unset.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_SchemeColorVal val;
    }
}
