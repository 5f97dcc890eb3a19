/*
 * Binds the chart perspective element for XmlSerializer through its single val attribute, held as
 * a byte.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The field of view of a 3-D chart (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Perspective
    {
        /// <summary>
        /// As a byte, val ranges from 0 to 255, so a larger number in the file makes
        /// deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte val;
    }
}
