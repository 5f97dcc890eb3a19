namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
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
