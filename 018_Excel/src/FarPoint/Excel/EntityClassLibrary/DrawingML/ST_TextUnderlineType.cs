namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_TextUnderlineType
    {
        private object NoUnderlineField;
        private object noneField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object NoUnderline
        {
            get
            {
                return this.NoUnderlineField;
            }
            set
            {
                this.NoUnderlineField = value;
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
