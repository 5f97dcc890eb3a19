namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_ImageData
    {
        private string relidField;
        private string titleField;

        [System.Xml.Serialization.XmlAttributeAttribute("relid")]
        public string relid
        {
            get
            {
                return this.relidField;
            }
            set
            {
                this.relidField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("title")]
        public string title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }
    }
}
