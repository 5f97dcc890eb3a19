namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_DLbls
    {
        private object[] ItemsField;
        private ItemsChoiceType2[] ItemsElementNameField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object[] Items
        {
            get
            {
                return this.ItemsField;
            }
            set
            {
                this.ItemsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType2[] ItemsElementName
        {
            get
            {
                return this.ItemsElementNameField;
            }
            set
            {
                this.ItemsElementNameField = value;
            }
        }
    }
}
