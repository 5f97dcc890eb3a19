/*
 * Maps a system colour to XML: val and lastClr become attributes, and the alpha entries repeat as
 * child elements.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A system colour and the colour last computed for it.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_SystemColor
    {
        [System.Xml.Serialization.XmlElementAttribute("alpha")]
        public CT_PositiveFixedPercentage[] alpha;

        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public ST_SystemColorVal val;

        /// <summary>
        /// hexBinary writes each byte as two hex digits; a null array leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lastClr", DataType="hexBinary")]
        public byte[] lastClr;
    }
}
