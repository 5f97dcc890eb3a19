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
    public class CT_LayoutNode {
        
        private object[] itemsField;
        
        private string nameField;
        
        private string styleLblField;
        
        private ST_ChildOrderType chOrderField;
        
        private string moveWithField;

        public CT_LayoutNode() {
            this.nameField = "";
            this.styleLblField = "";
            this.chOrderField = ST_ChildOrderType.b;
            this.moveWithField = "";
        }

        [System.Xml.Serialization.XmlElementAttribute("alg", typeof(CT_Algorithm))]
        [System.Xml.Serialization.XmlElementAttribute("choose", typeof(CT_Choose))]
        [System.Xml.Serialization.XmlElementAttribute("constrLst", typeof(CT_Constraints))]
        [System.Xml.Serialization.XmlElementAttribute("extLst", typeof(CT_OfficeArtExtensionList))]
        [System.Xml.Serialization.XmlElementAttribute("forEach", typeof(CT_ForEach))]
        [System.Xml.Serialization.XmlElementAttribute("layoutNode", typeof(CT_LayoutNode))]
        [System.Xml.Serialization.XmlElementAttribute("presOf", typeof(CT_PresentationOf))]
        [System.Xml.Serialization.XmlElementAttribute("ruleLst", typeof(CT_Rules))]
        [System.Xml.Serialization.XmlElementAttribute("shape", typeof(CT_Shape))]
        [System.Xml.Serialization.XmlElementAttribute("varLst", typeof(CT_LayoutVariablePropertySet))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string styleLbl {
            get {
                return this.styleLblField;
            }
            set {
                this.styleLblField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ChildOrderType.b)]
        public ST_ChildOrderType chOrder {
            get {
                return this.chOrderField;
            }
            set {
                this.chOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string moveWith {
            get {
                return this.moveWithField;
            }
            set {
                this.moveWithField = value;
            }
        }
    }
}
