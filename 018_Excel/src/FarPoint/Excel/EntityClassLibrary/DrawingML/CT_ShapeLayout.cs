namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ShapeLayout
    {
        private object extField;
        private bool extSpecifiedField;
        private CT_IdMap idmapField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ext
        {
            get
            {
                return this.extField;
            }
            set
            {
                this.extField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extSpecified
        {
            get
            {
                return this.extSpecifiedField;
            }
            set
            {
                this.extSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("idmap")]
        public CT_IdMap idmap
        {
            get
            {
                return this.idmapField;
            }
            set
            {
                this.idmapField = value;
            }
        }
    }
}
