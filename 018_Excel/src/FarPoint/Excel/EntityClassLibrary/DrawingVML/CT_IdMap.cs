/*
 * Maps an idmap element onto two attributes for XmlSerializer: the plain data text and an optional
 * v:ext mode.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>The shape id blocks (idmap) a drawing of one sheet uses.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    public class CT_IdMap
    {
        private string dataField;
        private ExtMode extField;
        private bool extSpecifiedField;

        /// <summary>
        /// The data text is copied as it stands, with no parsing; a null value leaves the attribute
        /// out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        /// <summary>
        /// ext is qualified in the vml namespace, though the type sits in the office one; it is
        /// written only while extSpecified is true, so setting ext = edit alone writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:vml")]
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

        /// <summary>
        /// XmlSerializer pairs this with ext by name and keeps the flag itself out of the XML;
        /// reading an element that carries ext sets it to true.
        /// </summary>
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
    }
}
