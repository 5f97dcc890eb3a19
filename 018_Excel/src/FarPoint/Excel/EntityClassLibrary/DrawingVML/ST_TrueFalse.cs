namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class ST_TrueFalse
    {
        private object trueField;
        private object fField;
        private object tField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object @true
        {
            get
            {
                return this.trueField;
            }
            set
            {
                this.trueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object f
        {
            get
            {
                return this.fField;
            }
            set
            {
                this.fField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object t
        {
            get
            {
                return this.tField;
            }
            set
            {
                this.tField = value;
            }
        }
    }
}
