namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Scaling
    {
        private CT_LogBase logBaseField;
        private object maxField;
        private object minField;
        private CT_Orientation orientationField;

        [System.Xml.Serialization.XmlElementAttribute("logBase")]
        public CT_LogBase logBase
        {
            get
            {
                return this.logBaseField;
            }
            set
            {
                this.logBaseField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object max
        {
            get
            {
                return this.maxField;
            }
            set
            {
                this.maxField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object min
        {
            get
            {
                return this.minField;
            }
            set
            {
                this.minField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("orientation")]
        public CT_Orientation orientation
        {
            get
            {
                return this.orientationField;
            }
            set
            {
                this.orientationField = value;
            }
        }
    }
}
