/*
 * Maps a linear shade for XmlSerializer: the ang and scaled attributes, each written only when its
 * Specified flag is set.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The angle of a linear gradient (60000ths of a degree).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_LinearShadeProperties
    {
        [System.Xml.Serialization.XmlAttributeAttribute("ang")]
        public int ang;

        /// <summary>
        /// angSpecified gates writing ang. For example, 5400000 sixty-thousandths is a 90 degree
        /// angle.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool angSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("scaled")]
        public bool scaled;

        /// <summary>
        /// Setting scaled = false alone does not emit it; scaledSpecified must also be true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool scaledSpecified;
    }
}
