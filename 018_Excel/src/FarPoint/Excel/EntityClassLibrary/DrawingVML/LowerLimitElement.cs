namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_LimLow", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class LowerLimitElement
    {
        private LowerLimitProperties limLowPrField;
        private CT_OMathArg eField;
        private CT_OMathArg limField;
        [System.Xml.Serialization.XmlElementAttribute("limLowPr")]
        public LowerLimitProperties Properties
        {
            get
            {
                return this.limLowPrField;
            }
            set
            {
                this.limLowPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("e")]
        public CT_OMathArg Base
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

        [System.Xml.Serialization.XmlElementAttribute("lim")]
        public CT_OMathArg Limit
        {
            get
            {
                return this.limField;
            }
            set
            {
                this.limField = value;
            }
        }
    }
}
