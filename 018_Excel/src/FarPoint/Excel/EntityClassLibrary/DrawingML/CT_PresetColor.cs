/*
 * Maps a preset colour element: repeated alpha children and an optional val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A named preset colour.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PresetColor
    {
        /// <summary>
        /// Each item becomes its own alpha element with no wrapper; null writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        /// <summary>
        /// Written only when valSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_PresetColorVal val;

        /// <summary>
        /// The serializer sets it true when val is read. Set it yourself before writing, or val is
        /// dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valSpecified;
    }
}
