/*
 * Maps a worksheet shape. Non-visual properties, visual properties, style and text body are child
 * elements. Macro, textlink and two flags are attributes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A shape in a worksheet drawing.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_Shape2
    {
        /// <summary>
        /// Each child is omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("nvSpPr")]
        public CT_ShapeNonVisual1 nvSpPr;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("style")]
        public CT_ShapeStyle style;

        [System.Xml.Serialization.XmlElementAttribute("txBody")]
        public CT_TextBody txBody;

        /// <summary>
        /// Null leaves macro out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("macro")]
        public string macro;

        /// <summary>
        /// Null leaves textlink out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("textlink")]
        public string textlink;

        /// <summary>
        /// Starts true and is written only when false, so a missing fLocksText reads as true.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("fLocksText")]
        public bool fLocksText = true;

        /// <summary>
        /// Starts false and is written only when true, so a missing fPublished reads as false.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("fPublished")]
        public bool fPublished = false;
    }
}
