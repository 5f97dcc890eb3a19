/*
 * Carries three optional enum attributes of a VML path element. Each is paired with a Specified
 * flag that XmlSerializer checks before writing and sets when reading. Two of the attributes are
 * qualified in the office namespace, and one stays unqualified.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Path
    {
        private ST_ConnectType connecttypeField;
        private bool connecttypeSpecifiedField;
        private ST_TrueFalse extrusionokField;
        private bool extrusionokSpecifiedField;
        private ST_TrueFalse gradientshapeokField;
        private bool gradientshapeokSpecifiedField;

        /// <summary>
        /// Matched only as an office-namespace attribute, so an unqualified connecttype in the
        /// input is not read into this property.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("connecttype", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_ConnectType connecttype
        {
            get
            {
                return this.connecttypeField;
            }
            set
            {
                this.connecttypeField = value;
            }
        }

        /// <summary>
        /// Must be set to true along with connecttype; assigning connecttype alone leaves the
        /// attribute out of the output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connecttypeSpecified
        {
            get
            {
                return this.connecttypeSpecifiedField;
            }
            set
            {
                this.connecttypeSpecifiedField = value;
            }
        }

        /// <summary>
        /// Like connecttype, this is matched only in the office namespace and is written only while
        /// extrusionokSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("extrusionok", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_TrueFalse extrusionok
        {
            get
            {
                return this.extrusionokField;
            }
            set
            {
                this.extrusionokField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extrusionokSpecified
        {
            get
            {
                return this.extrusionokSpecifiedField;
            }
            set
            {
                this.extrusionokSpecifiedField = value;
            }
        }

        /// <summary>
        /// Unlike the two above, gradientshapeok carries no namespace, so it matches the plain
        /// attribute on the path element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("gradientshapeok")]
        public ST_TrueFalse gradientshapeok
        {
            get
            {
                return this.gradientshapeokField;
            }
            set
            {
                this.gradientshapeokField = value;
            }
        }

        /// <summary>
        /// A path read without gradientshapeok leaves this false, so saving it again still omits
        /// the attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool gradientshapeokSpecified
        {
            get
            {
                return this.gradientshapeokSpecifiedField;
            }
            set
            {
                this.gradientshapeokSpecifiedField = value;
            }
        }
    }
}
