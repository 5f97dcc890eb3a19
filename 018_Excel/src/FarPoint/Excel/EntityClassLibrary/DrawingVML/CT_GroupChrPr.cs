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
    public class CT_GroupChrPr
    {
        private CT_Char chrField;
        private CT_TopBot posField;
        private CT_TopBot vertJcField;
        private ControlProperties ctrlPrField;
        [System.Xml.Serialization.XmlElementAttribute("chr")]
        public CT_Char Character
        {
            get
            {
                return this.chrField;
            }
            set
            {
                this.chrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("pos")]
        public CT_TopBot Position
        {
            get
            {
                return this.posField;
            }
            set
            {
                this.posField = value;
            }
        }

        public CT_TopBot vertJc
        {
            get
            {
                return this.vertJcField;
            }
            set
            {
                this.vertJcField = value;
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
