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
    public class CT_PresentationOf {
        
        private CT_OfficeArtExtensionList extLstField;
        
        private ST_AxisType[] axisField;
        
        private ST_ElementType[] ptTypeField;
        
        private bool[] hideLastTransField;
        
        private int[] stField;
        
        private uint[] cntField;
        
        private int[] stepField;

        public CT_PresentationOf() {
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

        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList ExtensionList {
            get {
                return this.extLstField;
            }
            set {
                this.extLstField = value;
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
