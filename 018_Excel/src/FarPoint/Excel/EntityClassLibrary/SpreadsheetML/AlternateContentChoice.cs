/*
 * Holds one mc:Choice element: Requires is its attribute and AnyObjects collects the
 * spreadsheet-drawing children it wraps.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;
    using FarPoint.Excel.EntityClassLibrary.DrawingML;

    /// <summary>A choice of markup-compatibility content: the namespace it requires and the drawing objects it holds.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/markup-compatibility/2006")]
    public class AlternateContentChoice
    {
        /// <summary>
        /// sp, grpSp, graphicFrame, cxnSp and pic children from the spreadsheetDrawing namespace
        /// all land in this single array in document order; on writing, each entry's runtime type,
        /// such as CT_Shape2 for sp, selects the element name, and children with other names are
        /// not put into the array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sp", typeof(CT_Shape2), Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
        [System.Xml.Serialization.XmlElementAttribute("grpSp", typeof(CT_GroupShape1), Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
        [System.Xml.Serialization.XmlElementAttribute("graphicFrame", typeof(CT_GraphicalObjectFrame), Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
        [System.Xml.Serialization.XmlElementAttribute("cxnSp", typeof(CT_Connector1), Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
        [System.Xml.Serialization.XmlElementAttribute("pic", typeof(CT_Picture1), Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
        public object[] AnyObjects;

        /// <summary>
        /// A public field serialized as the Requires attribute; XmlSerializer omits it while the
        /// field is null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Requires")]
        public string Requires;
    }
}
