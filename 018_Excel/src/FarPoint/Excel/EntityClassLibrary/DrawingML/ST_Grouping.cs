namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_Grouping
    {
        private object percentStackedField;
        private object stackedField;
        private object standardField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object percentStacked
        {
            get
            {
                return this.percentStackedField;
            }
            set
            {
                this.percentStackedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object stacked
        {
            get
            {
                return this.stackedField;
            }
            set
            {
                this.stackedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object standard
        {
            get
            {
                return this.standardField;
            }
            set
            {
                this.standardField = value;
            }
        }
    }
}
