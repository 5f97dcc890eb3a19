namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_VMLDrawing
    {
        private CT_ShapeLayout shapeLayoutField;
        private CT_Shapetype shapeTypeField;
        private CT_ShapeWithTyle[] shapeWithTypeField;

        [System.Xml.Serialization.XmlElementAttribute("shapeLayout")]
        public CT_ShapeLayout shapeLayout
        {
            get
            {
                return this.shapeLayoutField;
            }
            set
            {
                this.shapeLayoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shapeType")]
        public CT_Shapetype shapeType
        {
            get
            {
                return this.shapeTypeField;
            }
            set
            {
                this.shapeTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shapeWithType")]
        public CT_ShapeWithTyle[] shapeWithType
        {
            get
            {
                return this.shapeWithTypeField;
            }
            set
            {
                this.shapeWithTypeField = value;
            }
        }
    }
}
