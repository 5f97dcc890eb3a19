namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_LineEndProperties
    {
        private object lenField;
        private bool lenSpecifiedField;
        private object typeField;
        private bool typeSpecifiedField;
        private object wField;
        private bool wSpecifiedField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object len
        {
            get
            {
                return this.lenField;
            }
            set
            {
                this.lenField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lenSpecified
        {
            get
            {
                return this.lenSpecifiedField;
            }
            set
            {
                this.lenSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified
        {
            get
            {
                return this.typeSpecifiedField;
            }
            set
            {
                this.typeSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object w
        {
            get
            {
                return this.wField;
            }
            set
            {
                this.wField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified
        {
            get
            {
                return this.wSpecifiedField;
            }
            set
            {
                this.wSpecifiedField = value;
            }
        }
    }
}
