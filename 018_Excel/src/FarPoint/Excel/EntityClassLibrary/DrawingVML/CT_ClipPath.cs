namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    [System.Xml.Serialization.XmlRootAttribute("clippath", Namespace="urn:schemas-microsoft-com:office:office", IsNullable=false)]
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_ClipPath
    {
        private string vField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("v", Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Vertices
        {
            get
            {
                return this.vField;
            }
            set
            {
                this.vField = value;
            }
        }
    }
}
