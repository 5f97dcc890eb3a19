/*
 * Holds a marker size as the byte attribute val for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The size of a marker, in points (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_MarkerSize
    {
        /// <summary>
        /// The byte type limits val to 0 through 255. An input value above 255 cannot be read into
        /// it, and the read fails.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte val;
    }
}
