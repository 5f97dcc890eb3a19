namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>
    /// The picture of a VML shape (v:imagedata): the relationship to the image part and its title.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_ImageData
    {
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string id;

        [System.Xml.Serialization.XmlAttributeAttribute("src")]
        public string src;

        /// <summary>The relationship id of the image part (o:relid).</summary>
        [System.Xml.Serialization.XmlAttributeAttribute("relid", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public string relid;

        [System.Xml.Serialization.XmlAttributeAttribute("title", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public string title;

        /// <summary>The relationship id of the image part (r:id).</summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        public string rid;
    }
}
