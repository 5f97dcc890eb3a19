namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_TickLblPos
    {
        private object nextToField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object nextTo
        {
            get
            {
                return this.nextToField;
            }
            set
            {
                this.nextToField = value;
            }
        }
    }
}
