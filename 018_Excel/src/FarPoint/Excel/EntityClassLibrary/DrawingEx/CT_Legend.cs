/*
 * Maps the legend element: optional spPr and txPr children and three attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The legend of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Legend
    {
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public DrawingML.CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public DrawingML.CT_TextBody txPr;

        /// <summary>
        /// pos, align and overlay have no Specified flags, so all three are always written; a new
        /// legend gets each enum's zero value and overlay="false".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_SidePos pos;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_PosAlign align;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool overlay;
    }
}
