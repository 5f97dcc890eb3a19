namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Override
    {
        private string ContentTypeField;
        private object PartNameField;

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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object PartName
        {
            get
            {
                return this.PartNameField;
            }
            set
            {
                this.PartNameField = value;
            }
        }
    }
}
