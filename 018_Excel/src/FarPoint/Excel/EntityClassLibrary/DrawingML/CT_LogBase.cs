/*
 * Holds the logarithmic axis base as the double attribute val for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The base of a logarithmic axis (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_LogBase
    {
        /// <summary>
        /// There is no Specified flag or default, so val is always written, and a missing attribute
        /// leaves 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double val;
    }
}
