namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_SchemaLibrary", Namespace="http://schemas.openxmlformats.org/schemaLibrary/2006/main")]
    [System.CLSCompliantAttribute(false)]
    [System.Xml.Serialization.XmlRootAttribute("schemaLibrary", Namespace="http://schemas.openxmlformats.org/schemaLibrary/2006/main", IsNullable=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_SchemaLibrary {
        
        private CT_Schema[] schemaField;
        
        [System.Xml.Serialization.XmlElementAttribute("schema")]
        public CT_Schema[] schema {
            get {
                return this.schemaField;
            }
            set {
                this.schemaField = value;
            }
        }
    }
}
