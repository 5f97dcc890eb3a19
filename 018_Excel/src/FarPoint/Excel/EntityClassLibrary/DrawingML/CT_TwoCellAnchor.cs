namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TwoCellAnchor
    {
        private CT_GraphicalObjectFrame ItemField;
        private object fromField;

        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public CT_GraphicalObjectFrame Item
        {
            get
            {
                return this.ItemField;
            }
            set
            {
                this.ItemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }
    }
}
