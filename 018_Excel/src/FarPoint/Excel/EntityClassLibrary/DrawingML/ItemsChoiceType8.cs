namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ItemsChoiceType8
    {
        private object AnchorField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object Anchor
        {
            get
            {
                return this.AnchorField;
            }
            set
            {
                this.AnchorField = value;
            }
        }
    }
}
