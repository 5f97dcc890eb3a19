namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Default
    {
        private string ContentTypeField;
        private string ExtensionField;

        [System.Xml.Serialization.XmlAttributeAttribute("ContentType")]
        public string ContentType
        {
            get
            {
                return this.ContentTypeField;
            }
            set
            {
                this.ContentTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("Extension")]
        public string Extension
        {
            get
            {
                return this.ExtensionField;
            }
            set
            {
                this.ExtensionField = value;
            }
        }
    }
}
