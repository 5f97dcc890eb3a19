/*
 * Holds one id attribute that names a relationship of the containing part.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A relationship id of a chart part (r:id).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_RelId
    {
        /// <summary>
        /// The attribute is qualified by the relationships namespace, not the chart namespace, so
        /// it is written with that namespace's prefix.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id", Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        public string id;
    }
}
