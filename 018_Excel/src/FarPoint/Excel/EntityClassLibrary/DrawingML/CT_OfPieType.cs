namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether the second plot of a pie-of-pie chart is a pie or a bar (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_OfPieType
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_OfPieType val;
    }
}
