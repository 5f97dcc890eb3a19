namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Relationship
    {
        private string IdField;
        private string TargetField;
        private ST_TargetMode TargetModeField;
        private bool TargetModeSpecifiedField;
        private string TypeField;

        [System.Xml.Serialization.XmlAttributeAttribute("Id")]
        public string Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("Target")]
        public string Target
        {
            get
            {
                return this.TargetField;
            }
            set
            {
                this.TargetField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("TargetMode")]
        public ST_TargetMode TargetMode
        {
            get
            {
                return this.TargetModeField;
            }
            set
            {
                this.TargetModeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TargetModeSpecified
        {
            get
            {
                return this.TargetModeSpecifiedField;
            }
            set
            {
                this.TargetModeSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("Type")]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }
    }
}
