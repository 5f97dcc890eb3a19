namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_ScatterStyle
    {
        private object lineMarkerField;
        private object smoothMarkerField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object lineMarker
        {
            get
            {
                return this.lineMarkerField;
            }
            set
            {
                this.lineMarkerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object smoothMarker
        {
            get
            {
                return this.smoothMarkerField;
            }
            set
            {
                this.smoothMarkerField = value;
            }
        }
    }
}
