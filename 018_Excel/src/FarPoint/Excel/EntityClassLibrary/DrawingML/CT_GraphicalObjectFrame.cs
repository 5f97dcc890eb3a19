namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GraphicalObjectFrame
    {
        private CT_GraphicalObject graphicField;
        private object nvGraphicFramePrField;

        [System.Xml.Serialization.XmlElementAttribute("graphic")]
        public CT_GraphicalObject graphic
        {
            get
            {
                return this.graphicField;
            }
            set
            {
                this.graphicField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object nvGraphicFramePr
        {
            get
            {
                return this.nvGraphicFramePrField;
            }
            set
            {
                this.nvGraphicFramePrField = value;
            }
        }
    }
}
