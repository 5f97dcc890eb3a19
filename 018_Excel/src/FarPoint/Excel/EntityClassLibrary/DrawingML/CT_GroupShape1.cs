/*
 * Maps a worksheet-drawing group for XmlSerializer. It has non-visual properties, group properties
 * and an ordered mix of child shapes, connectors, pictures, frames and nested groups. Recursion
 * happens through grpSp entries typed as CT_GroupShape1 itself.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A group of shapes in a worksheet drawing.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_GroupShape1
    {
        [System.Xml.Serialization.XmlElementAttribute("nvGrpSpPr")]
        public CT_GroupShapeNonVisual nvGrpSpPr;

        [System.Xml.Serialization.XmlElementAttribute("grpSpPr")]
        public CT_GroupShapeProperties grpSpPr;

        /// <summary>
        /// Each entry's runtime type selects its element name among sp, grpSp, graphicFrame, cxnSp
        /// and pic. An object of any other type cannot be written. Reading keeps the children in
        /// document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sp", typeof(CT_Shape2))]
        [System.Xml.Serialization.XmlElementAttribute("grpSp", typeof(CT_GroupShape1))]
        [System.Xml.Serialization.XmlElementAttribute("graphicFrame", typeof(CT_GraphicalObjectFrame))]
        [System.Xml.Serialization.XmlElementAttribute("cxnSp", typeof(CT_Connector1))]
        [System.Xml.Serialization.XmlElementAttribute("pic", typeof(CT_Picture1))]
        public object[] Items;
    }
}
