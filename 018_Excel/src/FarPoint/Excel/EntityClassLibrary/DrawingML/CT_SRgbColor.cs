/*
 * Maps an RGB colour: repeated alpha, lumMod and lumOff children, then the val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>An RGB colour as six hexadecimal digits, with optional transforms.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_SRgbColor
    {
        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        /// <summary>
        /// lumMod and lumOff are repeated elements with no wrapper; null writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lumMod")]
        public CT_Percentage[] lumMod;

        [System.Xml.Serialization.XmlElementAttribute("lumOff")]
        public CT_Percentage[] lumOff;

        /// <summary>
        /// With hexBinary each byte becomes two hex digits, so the bytes 255, 0, 128 write as
        /// FF0080. Reading parses the digits back into bytes.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val", DataType="hexBinary")]
        public byte[] val;
    }
}
