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
    public class CT_EqArrPr
    {
        private CT_YAlign baseJcField;
        private CT_OnOff1 maxDistField;
        private CT_OnOff1 objDistField;
        private CT_SpacingRule rSpRuleField;
        private CT_UnSignedInteger rSpField;
        private ControlProperties ctrlPrField;
        public CT_YAlign baseJc
        {
            get
            {
                return this.baseJcField;
            }
            set
            {
                this.baseJcField = value;
            }
        }

        public CT_OnOff1 maxDist
        {
            get
            {
                return this.maxDistField;
            }
            set
            {
                this.maxDistField = value;
            }
        }

        public CT_OnOff1 objDist
        {
            get
            {
                return this.objDistField;
            }
            set
            {
                this.objDistField = value;
            }
        }

        public CT_SpacingRule rSpRule
        {
            get
            {
                return this.rSpRuleField;
            }
            set
            {
                this.rSpRuleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rSp")]
        public CT_UnSignedInteger RowSpacing
        {
            get
            {
                return this.rSpField;
            }
            set
            {
                this.rSpField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ctrlPr")]
        public ControlProperties ControlProperties
        {
            get
            {
                return this.ctrlPrField;
            }
            set
            {
                this.ctrlPrField = value;
            }
        }
    }
}
