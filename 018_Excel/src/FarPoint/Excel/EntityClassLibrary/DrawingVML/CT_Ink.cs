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
    [System.Xml.Serialization.XmlRootAttribute("ink", Namespace="urn:schemas-microsoft-com:office:office", IsNullable=false)]
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Ink {
        
        private string iField;
        
        private ST_TrueFalse annotationField;
        
        private bool annotationFieldSpecified;
        
        private string contentTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("i")]
        public string InkData {
            get {
                return this.iField;
            }
            set {
                this.iField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse annotation {
            get {
                return this.annotationField;
            }
            set {
                this.annotationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool annotationSpecified {
            get {
                return this.annotationFieldSpecified;
            }
            set {
                this.annotationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string contentType {
            get {
                return this.contentTypeField;
            }
            set {
                this.contentTypeField = value;
            }
        }
    }
}
