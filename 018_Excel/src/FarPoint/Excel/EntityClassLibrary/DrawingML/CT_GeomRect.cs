namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The text rectangle of a custom geometry, each side a coordinate or a guide name.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GeomRect
    {
        [System.Xml.Serialization.XmlAttributeAttribute("l")]
        public string l;

        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        public string t;

        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public string r;

        [System.Xml.Serialization.XmlAttributeAttribute("b")]
        public string b;
    }
}
