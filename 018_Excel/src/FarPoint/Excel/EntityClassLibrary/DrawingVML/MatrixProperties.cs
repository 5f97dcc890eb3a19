namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_MPr", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class MatrixProperties
    {
        private CT_YAlign baseJcField;
        private CT_OnOff1 plcHideField;
        private CT_SpacingRule rSpRuleField;
        private CT_SpacingRule cGpRuleField;
        private CT_UnSignedInteger rSpField;
        private CT_UnSignedInteger cSpField;
        private CT_UnSignedInteger cGpField;
        private MarkupCompatibilityElement[] mcsField;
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

        public CT_OnOff1 plcHide
        {
            get
            {
                return this.plcHideField;
            }
            set
            {
                this.plcHideField = value;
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

        public CT_SpacingRule cGpRule
        {
            get
            {
                return this.cGpRuleField;
            }
            set
            {
                this.cGpRuleField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("cSp")]
        public CT_UnSignedInteger ColumnSpacing
        {
            get
            {
                return this.cSpField;
            }
            set
            {
                this.cSpField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cGp")]
        public CT_UnSignedInteger ColumnGap
        {
            get
            {
                return this.cGpField;
            }
            set
            {
                this.cGpField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute("mcs")]
        [System.Xml.Serialization.XmlArrayItemAttribute("mc", IsNullable = false)]
        public MarkupCompatibilityElement[] MarkupCompatibilities
        {
            get
            {
                return this.mcsField;
            }
            set
            {
                this.mcsField = value;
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
