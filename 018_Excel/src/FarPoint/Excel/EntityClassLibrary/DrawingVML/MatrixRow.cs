namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_MR", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class MatrixRow
    {
        private CT_OMathArg[] eField;

        [System.Xml.Serialization.XmlElementAttribute("e")]
        public CT_OMathArg[] Cells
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
