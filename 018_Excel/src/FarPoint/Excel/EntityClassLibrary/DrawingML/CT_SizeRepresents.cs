namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether the bubble size stands for its area or its width (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_SizeRepresents
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_SizeRepresents val;
    }
}
