namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A user shape over a chart, placed between two points given as fractions of the chart size.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chartDrawing")]
    public class CT_RelSizeAnchor
    {
        [System.Xml.Serialization.XmlElementAttribute("from")]
        public CT_Marker1 from;

        [System.Xml.Serialization.XmlElementAttribute("to")]
        public CT_Marker1 to;

        [System.Xml.Serialization.XmlElementAttribute("grpSp", typeof(CT_GroupShape))]
        [System.Xml.Serialization.XmlElementAttribute("graphicFrame", typeof(CT_GraphicFrame))]
        public object Item;
    }
}
