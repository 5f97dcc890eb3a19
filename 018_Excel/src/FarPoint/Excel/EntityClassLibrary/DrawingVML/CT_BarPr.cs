using System.Xml.Serialization;

// 此源代码是由 xsd 2.0.50727.1432 版自动生成的。


namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math"), System.CLSCompliantAttribute(false), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CT_BarPr
    {

        private CT_TopBot posField;

        private ControlProperties ctrlPrField;

        public CT_TopBot pos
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

        public ControlProperties ctrlPr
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
