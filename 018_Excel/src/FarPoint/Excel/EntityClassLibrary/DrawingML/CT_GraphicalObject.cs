namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A graphic object: its data names the kind by URI and holds the content.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("graphic", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable=false)]
    public class CT_GraphicalObject
    {
        [System.Xml.Serialization.XmlElementAttribute("graphicData")]
        public CT_GraphicalObjectData graphicData;
    }
}
