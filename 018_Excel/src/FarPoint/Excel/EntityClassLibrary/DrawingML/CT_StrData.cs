/*
 * Maps a cached string list: a point count element plus repeated point elements.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The cached strings of a reference.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_StrData
    {
        /// <summary>
        /// ptCount is its own element, and nothing here ties it to the length of pt.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ptCount")]
        public CT_UnsignedInt ptCount;

        /// <summary>
        /// Each point carries its own idx, so points are matched by idx rather than by array
        /// position.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_StrVal[] pt;
    }
}
