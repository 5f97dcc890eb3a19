namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextCharacterProperties
    {
        private bool bField;
        private bool bSpecifiedField;
        private CT_TextFont csField;
        private CT_TextFont eaField;
        private bool iField;
        private bool iSpecifiedField;
        private CT_TextFont latinField;
        private CT_SolidColorFillProperties solidFillField;
        private object strikeField;
        private bool strikeSpecifiedField;
        private CT_TextFont symField;
        private int szField;
        private bool szSpecifiedField;
        private object uField;
        private bool uSpecifiedField;

        [System.Xml.Serialization.XmlAttributeAttribute("b")]
        public bool b
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bSpecified
        {
            get
            {
                return this.bSpecifiedField;
            }
            set
            {
                this.bSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cs")]
        public CT_TextFont cs
        {
            get
            {
                return this.csField;
            }
            set
            {
                this.csField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ea")]
        public CT_TextFont ea
        {
            get
            {
                return this.eaField;
            }
            set
            {
                this.eaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("i")]
        public bool i
        {
            get
            {
                return this.iField;
            }
            set
            {
                this.iField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iSpecified
        {
            get
            {
                return this.iSpecifiedField;
            }
            set
            {
                this.iSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("latin")]
        public CT_TextFont latin
        {
            get
            {
                return this.latinField;
            }
            set
            {
                this.latinField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill
        {
            get
            {
                return this.solidFillField;
            }
            set
            {
                this.solidFillField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object strike
        {
            get
            {
                return this.strikeField;
            }
            set
            {
                this.strikeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool strikeSpecified
        {
            get
            {
                return this.strikeSpecifiedField;
            }
            set
            {
                this.strikeSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sym")]
        public CT_TextFont sym
        {
            get
            {
                return this.symField;
            }
            set
            {
                this.symField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("sz")]
        public int sz
        {
            get
            {
                return this.szField;
            }
            set
            {
                this.szField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool szSpecified
        {
            get
            {
                return this.szSpecifiedField;
            }
            set
            {
                this.szSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uSpecified
        {
            get
            {
                return this.uSpecifiedField;
            }
            set
            {
                this.uSpecifiedField = value;
            }
        }
    }
}
