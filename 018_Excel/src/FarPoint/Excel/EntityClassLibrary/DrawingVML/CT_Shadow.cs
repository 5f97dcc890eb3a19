/*
 * Maps the attributes of a VML shadow element for XmlSerializer. These are two enum settings, an
 * obscured flag with its Specified switch, and color, offset and opacity kept as unparsed strings.
 * Attributes are matched by name, and null strings are left out on writing.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Shadow
    {
        private ST_TrueFalse EnabledField;
        private ST_ShadowType ShadowKindField;
        private string colorField;
        private ST_TrueFalse obscuredField;
        private bool obscuredSpecifiedField;
        private string offsetField;
        private bool onSpecifiedField;
        private string opacityField;
        private bool typeSpecifiedField;

        /// <summary>
        /// Exposed as Enabled but read from and written to the plain on attribute of the element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("on")]
        public ST_TrueFalse Enabled
        {
            get
            {
                return this.EnabledField;
            }
            set
            {
                this.EnabledField = value;
            }
        }

        /// <summary>
        /// ShadowKind maps the type attribute; the C# name differs from the XML name, so code must
        /// use ShadowKind.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_ShadowType ShadowKind
        {
            get
            {
                return this.ShadowKindField;
            }
            set
            {
                this.ShadowKindField = value;
            }
        }

        /// <summary>
        /// Color text is kept exactly as found, with no parsing or checking; null means no color
        /// attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("color")]
        public string color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                this.colorField = value;
            }
        }

        /// <summary>
        /// obscured goes out only while obscuredSpecified is true; reading a shadow that carries
        /// obscured sets both.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("obscured")]
        public ST_TrueFalse obscured
        {
            get
            {
                return this.obscuredField;
            }
            set
            {
                this.obscuredField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool obscuredSpecified
        {
            get
            {
                return this.obscuredSpecifiedField;
            }
            set
            {
                this.obscuredSpecifiedField = value;
            }
        }

        /// <summary>
        /// offset is stored as raw text, so its format survives a read and a write unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public string offset
        {
            get
            {
                return this.offsetField;
            }
            set
            {
                this.offsetField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool onSpecified
        {
            get
            {
                return this.onSpecifiedField;
            }
            set
            {
                this.onSpecifiedField = value;
            }
        }

        /// <summary>
        /// opacity is raw text as well; no number conversion or range check is made on it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("opacity")]
        public string opacity
        {
            get
            {
                return this.opacityField;
            }
            set
            {
                this.opacityField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified
        {
            get
            {
                return this.typeSpecifiedField;
            }
            set
            {
                this.typeSpecifiedField = value;
            }
        }
    }
}
