namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A path point, each coordinate a number or a guide name.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_AdjPoint2D
    {
        [System.Xml.Serialization.XmlAttributeAttribute("x")]
        public string x;

        [System.Xml.Serialization.XmlAttributeAttribute("y")]
        public string y;
    }
}
