namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_D", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class DelimiterElement
    {
        private DelimiterProperties dPrField;
        private CT_OMathArg[] eField;

        [System.Xml.Serialization.XmlElementAttribute("dPr")]
        public DelimiterProperties Properties
        {
            get
            {
                return this.dPrField;
            }
            set
            {
                this.dPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("e")]
        public CT_OMathArg[] Elements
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
