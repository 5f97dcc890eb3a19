namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_F", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class FractionElement
    {
        private FractionProperties fPrField;
        private CT_OMathArg numField;
        private CT_OMathArg denField;
        [System.Xml.Serialization.XmlElementAttribute("fPr")]
        public FractionProperties Properties
        {
            get
            {
                return this.fPrField;
            }
            set
            {
                this.fPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("num")]
        public CT_OMathArg Numerator
        {
            get
            {
                return this.numField;
            }
            set
            {
                this.numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("den")]
        public CT_OMathArg Denominator
        {
            get
            {
                return this.denField;
            }
            set
            {
                this.denField = value;
            }
        }
    }
}
