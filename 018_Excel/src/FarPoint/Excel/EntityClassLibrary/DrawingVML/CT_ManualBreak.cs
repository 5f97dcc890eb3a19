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
    public class CT_ManualBreak
    {
        private string alnAtField;
        [System.Xml.Serialization.XmlAttributeAttribute("alnAt", Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "integer")]
        public string AlignmentPoint
        {
            get
            {
                return this.alnAtField;
            }
            set
            {
                this.alnAtField = value;
            }
        }
    }
}
