namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_Shape", Namespace="urn:schemas-microsoft-com:vml")]
    [System.CLSCompliantAttribute(false)]
    [System.Xml.Serialization.XmlRootAttribute("shape", Namespace="urn:schemas-microsoft-com:vml", IsNullable=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Shape3 {
        
        private object[] itemsField;
        
        private ItemsChoiceType9[] itemsElementNameField;
        
        private string idField;
        
        private string typeField;
        
        private string styleField;
        
        private string fillcolorFiled;

        private bool insetmodeSpecifiedFiled;

        private ST_InsetMode insetmodeField;
        
        private string adjField;
        
        private string pathField;
        
        private byte[] gfxdataField;
        
        private string equationxmlField;
        
        private string spidField;
        
        private string strokecolorField;
        
        private string strokeweightField;

        [System.Xml.Serialization.XmlElementAttribute("ClientData", typeof(CT_ClientData), Namespace="urn:schemas-microsoft-com:office:excel")]
        [System.Xml.Serialization.XmlElementAttribute("callout", typeof(CT_Callout), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("clippath", typeof(CT_ClipPath), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("equationxml", typeof(CT_EquationXml), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("extrusion", typeof(CT_Extrusion), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("ink", typeof(CT_Ink), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("lock", typeof(CT_Lock), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("signatureline", typeof(CT_SignatureLine), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("skew", typeof(CT_Skew), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("iscomment", typeof(CT_Empty1), Namespace="urn:schemas-microsoft-com:office:powerpoint")]
        [System.Xml.Serialization.XmlElementAttribute("textdata", typeof(TextDataElement), Namespace="urn:schemas-microsoft-com:office:powerpoint")]
        [System.Xml.Serialization.XmlElementAttribute("anchorlock", typeof(CT_AnchorLock), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderbottom", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderleft", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderright", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("bordertop", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("wrap", typeof(CT_Wrap), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("fill", typeof(CT_Fill))]
        [System.Xml.Serialization.XmlElementAttribute("formulas", typeof(CT_Formulas))]
        [System.Xml.Serialization.XmlElementAttribute("handles", typeof(CT_Handles))]
        [System.Xml.Serialization.XmlElementAttribute("imagedata", typeof(CT_ImageData))]
        [System.Xml.Serialization.XmlElementAttribute("path", typeof(CT_Path))]
        [System.Xml.Serialization.XmlElementAttribute("shadow", typeof(CT_Shadow))]
        [System.Xml.Serialization.XmlElementAttribute("stroke", typeof(CT_Stroke))]
        [System.Xml.Serialization.XmlElementAttribute("textbox", typeof(CT_Textbox))]
        [System.Xml.Serialization.XmlElementAttribute("textpath", typeof(CT_TextPath))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType9[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string spid {
            get {
                return this.spidField;
            }
            set {
                this.spidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string strokeweight {
            get {
                return this.strokeweightField;
            }
            set {
                this.strokeweightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string strokecolor {
            get {
                return this.strokecolorField;
            }
            set {
                this.strokecolorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string style {
            get {
                return this.styleField;
            }
            set {
                this.styleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fillcolor {
            get {
                return this.fillcolorFiled;
            }
            set {
                this.fillcolorFiled = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool insetmodeSpecified {
            get {
                return this.insetmodeSpecifiedFiled;
            }
            set {
                this.insetmodeSpecifiedFiled = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        [System.ComponentModel.DefaultValueAttribute(ST_InsetMode.auto)]
        public ST_InsetMode insetmode {
            get {
                return this.insetmodeField;
            }
            set {
                this.insetmodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string adj {
            get {
                return this.adjField;
            }
            set {
                this.adjField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office", DataType="base64Binary")]
        public byte[] gfxdata {
            get {
                return this.gfxdataField;
            }
            set {
                this.gfxdataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string equationxml {
            get {
                return this.equationxmlField;
            }
            set {
                this.equationxmlField = value;
            }
        }
    }

}
