/*
 * Pairs a number reference's formula with the cached numbers last computed from it, so a reader
 * can show values without evaluating the formula.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A number reference: its formula and its cached numbers.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_NumRef
    {
        /// <summary>
        /// The formula is written as an f element when non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("f")]
        public string f;

        /// <summary>
        /// The cached numbers, with their own count and indexed points; a null cache writes no
        /// numCache element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("numCache")]
        public CT_NumData numCache;
    }
}
