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
    public class CT_BorderBoxPr
    {
        private CT_OnOff1 hideTopField;
        private CT_OnOff1 hideBotField;
        private CT_OnOff1 hideLeftField;
        private CT_OnOff1 hideRightField;
        private CT_OnOff1 strikeHField;
        private CT_OnOff1 strikeVField;
        private CT_OnOff1 strikeBLTRField;
        private CT_OnOff1 strikeTLBRField;
        private ControlProperties ctrlPrField;
        public CT_OnOff1 hideTop
        {
            get
            {
                return this.hideTopField;
            }
            set
            {
                this.hideTopField = value;
            }
        }

        public CT_OnOff1 hideBot
        {
            get
            {
                return this.hideBotField;
            }
            set
            {
                this.hideBotField = value;
            }
        }

        public CT_OnOff1 hideLeft
        {
            get
            {
                return this.hideLeftField;
            }
            set
            {
                this.hideLeftField = value;
            }
        }

        public CT_OnOff1 hideRight
        {
            get
            {
                return this.hideRightField;
            }
            set
            {
                this.hideRightField = value;
            }
        }

        public CT_OnOff1 strikeH
        {
            get
            {
                return this.strikeHField;
            }
            set
            {
                this.strikeHField = value;
            }
        }

        public CT_OnOff1 strikeV
        {
            get
            {
                return this.strikeVField;
            }
            set
            {
                this.strikeVField = value;
            }
        }

        public CT_OnOff1 strikeBLTR
        {
            get
            {
                return this.strikeBLTRField;
            }
            set
            {
                this.strikeBLTRField = value;
            }
        }

        public CT_OnOff1 strikeTLBR
        {
            get
            {
                return this.strikeTLBRField;
            }
            set
            {
                this.strikeTLBRField = value;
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
