namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Lock
    {
        private object aspectratioField;
        private bool aspectratioSpecifiedField;
        private object extField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object aspectratio
        {
            get
            {
                return this.aspectratioField;
            }
            set
            {
                this.aspectratioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool aspectratioSpecified
        {
            get
            {
                return this.aspectratioSpecifiedField;
            }
            set
            {
                this.aspectratioSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ext
        {
            get
            {
                return this.extField;
            }
            set
            {
                this.extField = value;
            }
        }
    }
}
