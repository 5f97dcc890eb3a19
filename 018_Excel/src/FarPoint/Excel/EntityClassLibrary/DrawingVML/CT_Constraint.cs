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
    public class CT_Constraint {
        
        private CT_OfficeArtExtensionList extLstField;
        
        private ST_ConstraintType typeField;
        
        private ST_ConstraintRelationship forField;
        
        private string forNameField;
        
        private ST_ElementType[] ptTypeField;
        
        private ST_ConstraintType refTypeField;
        
        private ST_ConstraintRelationship refForField;
        
        private string refForNameField;
        
        private ST_ElementType[] refPtTypeField;
        
        private ST_BoolOperator opField;
        
        private double valField;
        
        private double factField;
        
        public CT_Constraint() {
            this.forField = ST_ConstraintRelationship.self;
            this.forNameField = "";
            this.ptTypeField = new ST_ElementType[1];
            this.refTypeField = ST_ConstraintType.none;
            this.refForField = ST_ConstraintRelationship.self;
            this.refForNameField = "";
            this.refPtTypeField = new ST_ElementType[1];
            this.opField = ST_BoolOperator.none;
            this.valField = 0D;
            this.factField = 1D;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ConstraintType.none)]
        public ST_ConstraintType refType {
            get {
                return this.refTypeField;
            }
            set {
                this.refTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ConstraintRelationship.self)]
        public ST_ConstraintRelationship refFor {
            get {
                return this.refForField;
            }
            set {
                this.refForField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string refForName {
            get {
                return this.refForNameField;
            }
            set {
                this.refForNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ElementType[] refPtType {
            get {
                return this.refPtTypeField;
            }
            set {
                this.refPtTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("op")]
        [System.ComponentModel.DefaultValueAttribute(ST_BoolOperator.none)]
        public ST_BoolOperator Operator {
            get {
                return this.opField;
            }
            set {
                this.opField = value;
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
        [System.ComponentModel.DefaultValueAttribute(1)]
        public double Factor {
            get {
                return this.factField;
            }
            set {
                this.factField = value;
            }
        }
    }
}
