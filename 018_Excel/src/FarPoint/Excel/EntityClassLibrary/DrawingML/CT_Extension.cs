namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Extension
    {
        private System.Xml.XmlElement AnyField;

        [System.Xml.Serialization.XmlElementAttribute("Any")]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.AnyField;
            }
            set
            {
                this.AnyField = value;
            }
        }
    }
}
