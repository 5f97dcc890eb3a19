/*
 * Maps a preset dash element whose only content is an optional val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A preset dash pattern of a line.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PresetLineDashProperties
    {
        /// <summary>
        /// Written only when valSpecified is true; otherwise the element is written empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_PresetLineDashVal val;

        /// <summary>
        /// The serializer sets it true on reading val; callers must set it before writing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valSpecified;
    }
}
