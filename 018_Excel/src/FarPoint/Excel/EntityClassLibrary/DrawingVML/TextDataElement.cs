namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>The text data (textdata) of a shape.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:powerpoint")]
    public class TextDataElement
    {
    }
}
