namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.Xml.Serialization.XmlRootAttribute("oMathPara", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math", IsNullable = false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_OMathPara {
        
        private CT_OMathParaPr oMathParaPrField;
        
        private CT_OMath[] oMathField;
        
        public CT_OMathParaPr oMathParaPr {
            get {
                return this.oMathParaPrField;
            }
            set {
                this.oMathParaPrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("oMath")]
        public CT_OMath[] oMath {
            get {
                return this.oMathField;
            }
            set {
                this.oMathField = value;
            }
        }
    }
}
