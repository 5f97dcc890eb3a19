namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Func
    {
        private CT_FuncPr funcPrField;
        private CT_OMathArg fNameField;
        private CT_OMathArg eField;
        public CT_FuncPr funcPr
        {
            get
            {
                return this.funcPrField;
            }
            set
            {
                this.funcPrField = value;
            }
        }

        public CT_OMathArg fName
        {
            get
            {
                return this.fNameField;
            }
            set
            {
                this.fNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("e")]
        public CT_OMathArg Argument
        {
            get
            {
                return this.eField;
            }
            set
            {
                this.eField = value;
            }
        }
    }
}
