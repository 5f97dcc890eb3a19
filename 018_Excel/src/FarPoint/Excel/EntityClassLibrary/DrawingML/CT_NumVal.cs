/*
 * One cached point: its value kept as text and its index within the series.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>One cached number point.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_NumVal
    {
        /// <summary>
        /// Kept as a string, so nothing here parses the number; callers convert it when they need
        /// to.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("v")]
        public string v;

        /// <summary>
        /// The index is always written. Points are matched by idx, not by their position in the
        /// array.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint idx;
    }
}
