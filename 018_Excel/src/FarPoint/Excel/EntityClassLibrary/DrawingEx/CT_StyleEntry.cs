namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>An entry of a chart style: the shape properties of one chart element.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_StyleEntry
    {
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;
    }
}
