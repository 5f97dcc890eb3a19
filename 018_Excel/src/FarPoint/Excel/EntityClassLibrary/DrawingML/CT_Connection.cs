namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A connection of a connector to a site of a shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Connection
    {
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public uint id;

        [System.Xml.Serialization.XmlAttributeAttribute("idx")]
        public uint idx;
    }
}
