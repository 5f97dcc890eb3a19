namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_RadarStyle
    {
        private object filledField;
        private object markerField;
        private object standardField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object filled
        {
            get
            {
                return this.filledField;
            }
            set
            {
                this.filledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object marker
        {
            get
            {
                return this.markerField;
            }
            set
            {
                this.markerField = value;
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
