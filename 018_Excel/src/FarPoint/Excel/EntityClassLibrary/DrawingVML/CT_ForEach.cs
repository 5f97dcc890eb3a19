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
    public class CT_ForEach {
        
        private object[] itemsField;
        
        private string nameField;
        
        private string refField;
        
        private ST_AxisType[] axisField;
        
        private ST_ElementType[] ptTypeField;
        
        private bool[] hideLastTransField;
        
        private int[] stField;
        
        private uint[] cntField;
        
        private int[] stepField;

        public CT_ForEach() {
            this.nameField = "";
            this.refField = "";
            this.axisField = new ST_AxisType[] {
                    ST_AxisType.none};
            this.ptTypeField = new ST_ElementType[1];
            this.hideLastTransField = new bool[] {
                    true};
            this.stField = new int[] {
                    1};
            this.cntField = new uint[] {
                    ((uint)(0))};
            this.stepField = new int[] {
                    1};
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
        
        [System.Xml.Serialization.XmlAttributeAttribute("ref")]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Reference {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("axis")]
        public ST_AxisType[] Axis {
            get {
                return this.axisField;
            }
            set {
                this.axisField = value;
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
        public bool[] hideLastTrans {
            get {
                return this.hideLastTransField;
            }
            set {
                this.hideLastTransField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("st")]
        public int[] Start {
            get {
                return this.stField;
            }
            set {
                this.stField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("cnt")]
        public uint[] Count {
            get {
                return this.cntField;
            }
            set {
                this.cntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("step")]
        public int[] Step {
            get {
                return this.stepField;
            }
            set {
                this.stepField = value;
            }
        }
    }
}
