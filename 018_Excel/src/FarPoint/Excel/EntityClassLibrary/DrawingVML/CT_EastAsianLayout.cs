using System.Xml.Serialization;

// 此源代码是由 xsd 2.0.50727.1432 版自动生成的。


namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main"), System.CLSCompliantAttribute(false), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CT_EastAsianLayout
    {

        private string idField;

        private bool combineField;

        private bool combineFieldSpecified;

        private ST_CombineBrackets combineBracketsField;

        private bool combineBracketsFieldSpecified;

        private bool vertField;

        private bool vertFieldSpecified;

        private bool vertCompressField;

        private bool vertCompressFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "integer")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool combine
        {
            get
            {
                return this.combineField;
            }
            set
            {
                this.combineField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool combineSpecified
        {
            get
            {
                return this.combineFieldSpecified;
            }
            set
            {
                this.combineFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public ST_CombineBrackets combineBrackets
        {
            get
            {
                return this.combineBracketsField;
            }
            set
            {
                this.combineBracketsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool combineBracketsSpecified
        {
            get
            {
                return this.combineBracketsFieldSpecified;
            }
            set
            {
                this.combineBracketsFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool vert
        {
            get
            {
                return this.vertField;
            }
            set
            {
                this.vertField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vertSpecified
        {
            get
            {
                return this.vertFieldSpecified;
            }
            set
            {
                this.vertFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool vertCompress
        {
            get
            {
                return this.vertCompressField;
            }
            set
            {
                this.vertCompressField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vertCompressSpecified
        {
            get
            {
                return this.vertCompressFieldSpecified;
            }
            set
            {
                this.vertCompressFieldSpecified = value;
            }
        }
    }
}
