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
    public class CT_GroupChr
    {
        private CT_GroupChrPr groupChrPrField;
        private CT_OMathArg eField;
        public CT_GroupChrPr groupChrPr
        {
            get
            {
                return this.groupChrPrField;
            }
            set
            {
                this.groupChrPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("e")]
        public CT_OMathArg Element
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
