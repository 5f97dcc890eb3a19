/*
 * Maps a chart style entry in the chartStyle namespace. XmlSerializer writes the three style
 * references, the font reference, the shape properties, the default run properties and the body
 * properties as children in field order, and writes the mods list as an attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>An entry of a chart style: the line, fill, effect and font references, the shape properties and the text of one chart element.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    public class CT_StyleEntry
    {
        [System.Xml.Serialization.XmlElementAttribute("lnRef")]
        public CT_StyleReference lnRef;

        [System.Xml.Serialization.XmlElementAttribute("fillRef")]
        public CT_StyleReference fillRef;

        [System.Xml.Serialization.XmlElementAttribute("effectRef")]
        public CT_StyleReference effectRef;

        [System.Xml.Serialization.XmlElementAttribute("fontRef")]
        public CT_FontReference1 fontRef;

        /// <summary>
        /// spPr, defRPr and bodyPr use this namespace's own classes, not the DrawingML ones that
        /// CT_Series uses.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("defRPr")]
        public CT_TextCharacterProperties defRPr;

        [System.Xml.Serialization.XmlElementAttribute("bodyPr")]
        public CT_TextBodyProperties bodyPr;

        /// <summary>
        /// XmlSerializer joins the array into one space-separated attribute value; null omits the
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] mods;
    }
}
