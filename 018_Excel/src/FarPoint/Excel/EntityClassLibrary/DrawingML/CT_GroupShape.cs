/*
 * Maps a chartDrawing group for XmlSerializer. It carries non-visual properties, group visual
 * properties and a mixed list of children. Groups can nest through the grpSp entries of Items.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A group of user shapes over a chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chartDrawing")]
    public class CT_GroupShape
    {
        [System.Xml.Serialization.XmlElementAttribute("nvGrpSpPr")]
        public CT_GroupShapeNonVisual nvGrpSpPr;

        [System.Xml.Serialization.XmlElementAttribute("grpSpPr")]
        public CT_GroupShapeProperties grpSpPr;

        /// <summary>
        /// The serializer chooses the element name, grpSp or graphicFrame, from each item's runtime
        /// type, so only those two types can be written. Document order is kept when reading, and a
        /// null array writes no children.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("grpSp", typeof(CT_GroupShape))]
        [System.Xml.Serialization.XmlElementAttribute("graphicFrame", typeof(CT_GraphicFrame))]
        public object[] Items;
    }
}
