/*
 * Holds one percentage as raw attribute text; the colour classes below use it for alpha, tint and
 * shade.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A percentage from 0 to 100000 (thousandths of a percent).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PositiveFixedPercentage
    {
        /// <summary>
        /// A string, so the serializer does no parsing or range check; null leaves val out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public string val;
    }
}
