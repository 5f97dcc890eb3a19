namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_LimLowPr", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class LowerLimitProperties
    {
        private ControlProperties ctrlPrField;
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
