/*
 * Maps the subtotal list of a series as repeated idx elements, each holding a point index in its
 * val attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The points of a waterfall series that are subtotals.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Subtotals
    {
        /// <summary>
        /// A null or empty array writes an empty subtotals element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("idx")]
        public CT_UnsignedInt[] idx;
    }
}
