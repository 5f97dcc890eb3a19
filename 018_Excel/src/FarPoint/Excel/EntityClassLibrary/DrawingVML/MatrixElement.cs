namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_M", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class MatrixElement
    {
        private MatrixProperties mPrField;
        private MatrixRow[] mrField;
        [System.Xml.Serialization.XmlElementAttribute("mPr")]
        public MatrixProperties Properties
        {
            get
            {
                return this.mPrField;
            }
            set
            {
                this.mPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("mr")]
        public MatrixRow[] Rows
        {
            get
            {
                return this.mrField;
            }
            set
            {
                this.mrField = value;
            }
        }
    }
}
