namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A picture that shows a live copy of a cell range (camera tool).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2010/main")]
    public class CT_CameraTool
    {
        [System.Xml.Serialization.XmlAttributeAttribute("cellRange")]
        public string cellRange;

        [System.Xml.Serialization.XmlAttributeAttribute("spid")]
        public string spid;
    }
}
