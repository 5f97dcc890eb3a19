/*
 * Maps one pt element: the number is the element text, and idx is an attribute that is always
 * written.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>One cached number.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_NumericValue
    {
        /// <summary>
        /// The double is written in invariant XML form, so 2.5 becomes "2.5".
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint idx;
    }
}
