using System.Xml.Serialization;

// 此源代码是由 xsd 2.0.50727.1432 版自动生成的。


namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main"), System.CLSCompliantAttribute(false), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CT_RPrChange : CT_TrackChange
    {

        private CT_RPrOriginal rPrField;

        public CT_RPrOriginal rPr
        {
            get
            {
                return this.rPrField;
            }
            set
            {
                this.rPrField = value;
            }
        }
    }
}
