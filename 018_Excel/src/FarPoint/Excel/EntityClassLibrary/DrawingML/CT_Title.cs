/*
 * Holds a title as child elements in this order: text, layout, overlay flag, shape properties and
 * text properties. Null members are left out.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A chart or axis title.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Title
    {
        [System.Xml.Serialization.XmlElementAttribute("tx")]
        public CT_Tx tx;

        [System.Xml.Serialization.XmlElementAttribute("layout")]
        public CT_Layout layout;

        [System.Xml.Serialization.XmlElementAttribute("overlay")]
        public CT_Boolean overlay;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        /// <summary>
        /// Uses the same text body type as the value axis txPr.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public CT_TextBody txPr;
    }
}
