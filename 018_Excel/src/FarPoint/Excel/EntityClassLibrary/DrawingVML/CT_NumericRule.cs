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
    public class CT_NumericRule {
        
        private CT_OfficeArtExtensionList extLstField;
        
        private ST_ConstraintType typeField;
        
        private ST_ConstraintRelationship forField;
        
        private string forNameField;
        
        private ST_ElementType[] ptTypeField;
        
        private double valField;
        
        private double factField;
        
        private double maxField;
        
        public CT_NumericRule() {
            this.forField = ST_ConstraintRelationship.self;
            this.forNameField = "";
            this.ptTypeField = new ST_ElementType[1];
            this.valField = 0D;
            this.factField = 0D;
            this.maxField = 0D;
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
        public ST_ConstraintType ConstraintType {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("for")]
        [System.ComponentModel.DefaultValueAttribute(ST_ConstraintRelationship.self)]
        public ST_ConstraintRelationship Target {
            get {
                return this.forField;
            }
            set {
                this.forField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string forName {
            get {
                return this.forNameField;
            }
            set {
                this.forNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ElementType[] ptType {
            get {
                return this.ptTypeField;
            }
            set {
                this.ptTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public double Value {
            get {
                return this.valField;
            }
            set {
                this.valField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("fact")]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public double Factor {
            get {
                return this.factField;
            }
            set {
                this.factField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("max")]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public double Maximum {
            get {
                return this.maxField;
            }
            set {
                this.maxField = value;
            }
        }
    }
}
