namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_NumericDimension
    {
        private object[] ItemsField;
        private object typeField;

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
        public object type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }
}
