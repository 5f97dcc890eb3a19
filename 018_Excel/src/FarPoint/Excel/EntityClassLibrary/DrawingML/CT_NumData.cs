/*
 * Stores the cached or literal numbers of a chart series: an optional format code, the declared
 * point count and the points themselves. Each point carries its own index, so the array need not
 * list every index.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The cached numbers of a reference, or literal numbers.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_NumData
    {
        /// <summary>
        /// An element rather than an attribute; null writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("formatCode")]
        public string formatCode;

        /// <summary>
        /// The declared number of points. With ptCount 5 and points only at idx 0 and 3, the other
        /// three are empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ptCount")]
        public CT_UnsignedInt ptCount;

        /// <summary>
        /// Each entry becomes a repeated pt element in array order; a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_NumVal[] pt;
    }
}
