namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NumFmt
    {
        private string formatCodeField;
        private uint numFmtIdField;
        private bool sourceLinkedField;
        private bool sourceLinkedSpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute("formatCode")]
        public string formatCode
        {
            get
            {
                return this.formatCodeField;
            }
            set
            {
                this.formatCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("numFmtId")]
        public uint numFmtId
        {
            get
            {
                return this.numFmtIdField;
            }
            set
            {
                this.numFmtIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("sourceLinked")]
        public bool sourceLinked
        {
            get
            {
                return this.sourceLinkedField;
            }
            set
            {
                this.sourceLinkedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sourceLinkedSpecified
        {
            get
            {
                return this.sourceLinkedSpecifiedField;
            }
            set
            {
                this.sourceLinkedSpecifiedField = value;
            }
        }
    }
}
