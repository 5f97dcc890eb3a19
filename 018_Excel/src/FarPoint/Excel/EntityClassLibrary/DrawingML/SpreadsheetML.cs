namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class SpreadsheetML
    {
        private object ST_BorderStyleField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_BorderStyle
        {
            get
            {
                return this.ST_BorderStyleField;
            }
            set
            {
                this.ST_BorderStyleField = value;
            }
        }
    }
}
