/*
 * Maps a colour given by three percentage attributes, r, g and b, plus repeated alpha children.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A colour by its red, green and blue percentages.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ScRgbColor
    {
        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        /// <summary>
        /// Kept as a raw string, so the serializer does no parsing or range check; null leaves the
        /// attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public string r;

        /// <summary>
        /// Same rule as r.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("g")]
        public string g;

        /// <summary>
        /// Same rule as r.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("b")]
        public string b;
    }
}
