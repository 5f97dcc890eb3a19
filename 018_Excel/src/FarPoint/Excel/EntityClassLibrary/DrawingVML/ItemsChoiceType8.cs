namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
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
