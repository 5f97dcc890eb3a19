/*
 * Maps one level of cached strings together with its point count.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A level of cached strings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_StringLevel
    {
        /// <summary>
        /// One "pt" element is written per entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_StringValue[] pt;

        /// <summary>
        /// ptCount is stored and written as given and is never computed from pt; it is 0 by
        /// default.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint ptCount;
    }
}
