/*
 * Maps a scheme colour: the val attribute plus repeatable tint, lumMod and lumOff children.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A theme colour of a chart style, with optional tint and luminance transforms.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SchemeColor
    {
        /// <summary>
        /// XmlSerializer writes every tint entry, then every lumMod, then every lumOff, in field
        /// order, whatever order they were read in.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tint")]
        public CT_PositiveFixedPercentage[] tint;

        [System.Xml.Serialization.XmlElementAttribute("lumMod")]
        public CT_Percentage[] lumMod;

        [System.Xml.Serialization.XmlElementAttribute("lumOff")]
        public CT_Percentage[] lumOff;

        /// <summary>
        /// With no Specified flag, val is always written, defaulting to the enum's zero member.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_SchemeColorVal val;
    }
}
