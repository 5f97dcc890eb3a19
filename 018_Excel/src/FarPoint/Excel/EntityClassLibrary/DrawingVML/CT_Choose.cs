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
    public class CT_Choose {
        
        private CT_When[] ifField;
        
        private CT_Otherwise elseField;
        
        private string nameField;

        public CT_Choose() {
            this.nameField = "";
        }
        
        [System.Xml.Serialization.XmlElementAttribute("if")]
        public CT_When[] IfBranches {
            get {
                return this.ifField;
            }
            set {
                this.ifField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("else")]
        public CT_Otherwise ElseBranch {
            get {
                return this.elseField;
            }
            set {
                this.elseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
}
