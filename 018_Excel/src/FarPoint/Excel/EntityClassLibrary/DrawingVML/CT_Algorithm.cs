using System.Xml.Serialization;

namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/diagram")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Algorithm {
        
        private CT_Parameter[] paramField;
        
        private CT_OfficeArtExtensionList extLstField;
        
        private ST_AlgorithmType typeField;
        
        private uint revField;
        
        public CT_Algorithm() {
            this.revField = ((uint)(0));
        }
        
        [System.Xml.Serialization.XmlElementAttribute("param")]
        public CT_Parameter[] param {
            get {
                return this.paramField;
            }
            set {
                this.paramField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList ExtensionList {
            get {
                return this.extLstField;
            }
            set {
                this.extLstField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_AlgorithmType AlgorithmType {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("rev")]
        [System.ComponentModel.DefaultValueAttribute(((uint)(0)))]
        public uint Revision {
            get {
                return this.revField;
            }
            set {
                this.revField = value;
            }
        }
    }
}
