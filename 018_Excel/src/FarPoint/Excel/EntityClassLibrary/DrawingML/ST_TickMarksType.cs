namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_TickMarksType
    {
        private object inField;
        private object outField;
        private object noneField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object @in
        {
            get
            {
                return this.inField;
            }
            set
            {
                this.inField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object @out
        {
            get
            {
                return this.outField;
            }
            set
            {
                this.outField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object none
        {
            get
            {
                return this.noneField;
            }
            set
            {
                this.noneField = value;
            }
        }
    }
}
