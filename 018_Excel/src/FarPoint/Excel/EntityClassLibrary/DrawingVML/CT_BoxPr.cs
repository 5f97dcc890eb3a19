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
    public class CT_BoxPr
    {
        private CT_OnOff1 opEmuField;
        private CT_OnOff1 noBreakField;
        private CT_OnOff1 diffField;
        private CT_ManualBreak brkField;
        private CT_OnOff1 alnField;
        private ControlProperties ctrlPrField;
        [System.Xml.Serialization.XmlElementAttribute("opEmu")]
        public CT_OnOff1 OperatorEmulation
        {
            get
            {
                return this.opEmuField;
            }
            set
            {
                this.opEmuField = value;
            }
        }

        public CT_OnOff1 noBreak
        {
            get
            {
                return this.noBreakField;
            }
            set
            {
                this.noBreakField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("diff")]
        public CT_OnOff1 Differential
        {
            get
            {
                return this.diffField;
            }
            set
            {
                this.diffField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("brk")]
        public CT_ManualBreak ManualBreak
        {
            get
            {
                return this.brkField;
            }
            set
            {
                this.brkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("aln")]
        public CT_OnOff1 Alignment
        {
            get
            {
                return this.alnField;
            }
            set
            {
                this.alnField = value;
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
