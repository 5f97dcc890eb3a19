namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CT_Background", Namespace="urn:schemas-microsoft-com:vml")]
    [System.Xml.Serialization.XmlRootAttribute("background", Namespace="urn:schemas-microsoft-com:vml", IsNullable=false)]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CT_Background1
    {
        private CT_Fill fillField;

        private string idField;

        private ST_TrueFalse filledField;

        private bool filledFieldSpecified;

        private string fillcolorField;

        private ST_BWMode bwmodeField;

        private bool bwmodeFieldSpecified;

        private ST_BWMode bwpureField;

        private bool bwpureFieldSpecified;

        private ST_BWMode bwnormalField;

        private bool bwnormalFieldSpecified;

        private ST_ScreenSize targetscreensizeField;

        private bool targetscreensizeFieldSpecified;

        public CT_Fill fill
        {
            get
            {
                return this.fillField;
            }
            set
            {
                this.fillField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse filled
        {
            get
            {
                return this.filledField;
            }
            set
            {
                this.filledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool filledSpecified
        {
            get
            {
                return this.filledFieldSpecified;
            }
            set
            {
                this.filledFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fillcolor
        {
            get
            {
                return this.fillcolorField;
            }
            set
            {
                this.fillcolorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_BWMode bwmode
        {
            get
            {
                return this.bwmodeField;
            }
            set
            {
                this.bwmodeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bwmodeSpecified
        {
            get
            {
                return this.bwmodeFieldSpecified;
            }
            set
            {
                this.bwmodeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_BWMode bwpure
        {
            get
            {
                return this.bwpureField;
            }
            set
            {
                this.bwpureField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bwpureSpecified
        {
            get
            {
                return this.bwpureFieldSpecified;
            }
            set
            {
                this.bwpureFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_BWMode bwnormal
        {
            get
            {
                return this.bwnormalField;
            }
            set
            {
                this.bwnormalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bwnormalSpecified
        {
            get
            {
                return this.bwnormalFieldSpecified;
            }
            set
            {
                this.bwnormalFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public ST_ScreenSize targetscreensize
        {
            get
            {
                return this.targetscreensizeField;
            }
            set
            {
                this.targetscreensizeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool targetscreensizeSpecified
        {
            get
            {
                return this.targetscreensizeFieldSpecified;
            }
            set
            {
                this.targetscreensizeFieldSpecified = value;
            }
        }
    }
}
