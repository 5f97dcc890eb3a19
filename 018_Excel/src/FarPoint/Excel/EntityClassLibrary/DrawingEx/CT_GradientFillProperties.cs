/*
 * Maps a gradient fill element with a gsLst list and an optional lin child.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A gradient fill: its stops in order.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_GradientFillProperties
    {
        /// <summary>
        /// A null array leaves out gsLst; otherwise each stop is written inside it as a gs element,
        /// in array order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("gsLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("gs", IsNullable=false)]
        public CT_GradientStop[] gsLst;

        [System.Xml.Serialization.XmlElementAttribute("lin")]
        public CT_LinearShadeProperties lin;
    }
}
