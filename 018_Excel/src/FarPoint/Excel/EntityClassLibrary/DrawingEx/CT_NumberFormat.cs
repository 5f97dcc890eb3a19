namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The number format of an axis or of data labels of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_NumberFormat
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string formatCode;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool sourceLinked;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sourceLinkedSpecified;
    }
}
