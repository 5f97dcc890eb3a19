namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_TextStrikeType
    {
        private object NoStrikeField;
        private object noStrikeField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object NoStrike
        {
            get
            {
                return this.NoStrikeField;
            }
            set
            {
                this.NoStrikeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object noStrike
        {
            get
            {
                return this.noStrikeField;
            }
            set
            {
                this.noStrikeField = value;
            }
        }
    }
}
