using System.Xml.Serialization;
//
// このソース コードは xsd によって自動生成されました。バージョン=2.0.50727.1432。
// 

namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    [System.Xml.Serialization.XmlRootAttribute("callout", Namespace="urn:schemas-microsoft-com:office:office", IsNullable=false)]
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Callout {
        
        private ExtMode extField;
        
        private bool extFieldSpecified;
        
        private ST_TrueFalse onField;
        
        private bool onFieldSpecified;
        
        private string typeField;
        
        private string gapField;
        
        private ST_Angle angleField;
        
        private bool angleFieldSpecified;
        
        private ST_TrueFalse dropautoField;
        
        private bool dropautoFieldSpecified;
        
        private string dropField;
        
        private string distanceField;
        
        private ST_TrueFalse lengthspecifiedField;
        
        private string lengthField;
        
        private ST_TrueFalse accentbarField;
        
        private bool accentbarFieldSpecified;
        
        private ST_TrueFalse textborderField;
        
        private bool textborderFieldSpecified;
        
        private ST_TrueFalse minusxField;
        
        private bool minusxFieldSpecified;
        
        private ST_TrueFalse minusyField;
        
        private bool minusyFieldSpecified;
        
        public CT_Callout() {
            this.lengthspecifiedField = ST_TrueFalse.f;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:vml")]
        public ExtMode ext {
            get {
                return this.extField;
            }
            set {
                this.extField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extSpecified {
            get {
                return this.extFieldSpecified;
            }
            set {
                this.extFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse on {
            get {
                return this.onField;
            }
            set {
                this.onField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool onSpecified {
            get {
                return this.onFieldSpecified;
            }
            set {
                this.onFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string gap {
            get {
                return this.gapField;
            }
            set {
                this.gapField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_Angle angle {
            get {
                return this.angleField;
            }
            set {
                this.angleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool angleSpecified {
            get {
                return this.angleFieldSpecified;
            }
            set {
                this.angleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse dropauto {
            get {
                return this.dropautoField;
            }
            set {
                this.dropautoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dropautoSpecified {
            get {
                return this.dropautoFieldSpecified;
            }
            set {
                this.dropautoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string drop {
            get {
                return this.dropField;
            }
            set {
                this.dropField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string distance {
            get {
                return this.distanceField;
            }
            set {
                this.distanceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_TrueFalse.f)]
        public ST_TrueFalse lengthspecified {
            get {
                return this.lengthspecifiedField;
            }
            set {
                this.lengthspecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse accentbar {
            get {
                return this.accentbarField;
            }
            set {
                this.accentbarField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool accentbarSpecified {
            get {
                return this.accentbarFieldSpecified;
            }
            set {
                this.accentbarFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse textborder {
            get {
                return this.textborderField;
            }
            set {
                this.textborderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool textborderSpecified {
            get {
                return this.textborderFieldSpecified;
            }
            set {
                this.textborderFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse minusx {
            get {
                return this.minusxField;
            }
            set {
                this.minusxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minusxSpecified {
            get {
                return this.minusxFieldSpecified;
            }
            set {
                this.minusxFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse minusy {
            get {
                return this.minusyField;
            }
            set {
                this.minusyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minusySpecified {
            get {
                return this.minusyFieldSpecified;
            }
            set {
                this.minusyFieldSpecified = value;
            }
        }
    }
}
