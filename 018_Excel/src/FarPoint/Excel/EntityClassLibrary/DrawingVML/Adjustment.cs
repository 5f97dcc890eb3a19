using System.Xml.Serialization;

namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CT_Adj", Namespace="http://schemas.openxmlformats.org/drawingml/2006/diagram")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class Adjustment {
        
        private uint idxField;
        
        private double valField;

        [System.Xml.Serialization.XmlAttributeAttribute("idx")]
        public uint Index {
            get {
                return this.idxField;
            }
            set {
                this.idxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public double Value {
            get {
                return this.valField;
            }
            set {
                this.valField = value;
            }
        }
    }
}
