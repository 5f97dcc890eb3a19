/*
 * Maps a chart marker-symbol element to one enumerated attribute so XmlSerializer can read and
 * write it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The symbol of a marker (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_MarkerStyle
    {
        /// <summary>
        /// This is a value type with no Specified flag, so val is written on every save, even when
        /// left at its default.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_MarkerStyle val;
    }
}
