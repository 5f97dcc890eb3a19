namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>An extension: a camera tool is read into objData, any other content stays as raw XML.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_OfficeArtExtension
    {
        [System.Xml.Serialization.XmlElementAttribute("cameraTool", typeof(CT_CameraTool), Namespace="http://schemas.microsoft.com/office/drawing/2010/main")]
        public object objData;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any;

        [System.Xml.Serialization.XmlAttributeAttribute("uri")]
        public string uri;
    }
}
