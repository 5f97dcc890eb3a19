/*
 * Maps a marker layout in the 2012 chartStyle namespace: symbol and size attributes, each written
 * only while its Specified flag is true.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The marker of the data points of a chart style.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    public class CT_MarkerLayout
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_MarkerStyle symbol;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool symbolSpecified;

        /// <summary>
        /// size is a byte, so it holds 0 to 255, and a larger value in the XML can't be read into
        /// it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte size;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sizeSpecified;
    }
}
