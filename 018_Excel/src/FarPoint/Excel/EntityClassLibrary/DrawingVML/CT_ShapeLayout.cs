/*
 * Holds a shapelayout element: its v:ext mode with a Specified switch, and one office-namespace
 * idmap child.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_ShapeLayout
    {
        private ExtMode extField;
        private bool extSpecifiedField;
        private CT_IdMap idmapField;

        /// <summary>
        /// Written as a vml-qualified attribute, and only while extSpecified is true; reading sets
        /// that flag when ext is present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ext", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:vml")]
        public ExtMode ext
        {
            get
            {
                return this.extField;
            }
            set
            {
                this.extField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extSpecified
        {
            get
            {
                return this.extSpecifiedField;
            }
            set
            {
                this.extSpecifiedField = value;
            }
        }

        /// <summary>
        /// This is a child element, not an attribute; a null idmap writes no idmap element, and
        /// reading fills it from the idmap child.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("idmap", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_IdMap idmap
        {
            get
            {
                return this.idmapField;
            }
            set
            {
                this.idmapField = value;
            }
        }
    }
}
