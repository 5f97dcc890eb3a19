namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Layout
    {
        private CT_ManualLayout manualLayoutField;

        [System.Xml.Serialization.XmlElementAttribute("manualLayout")]
        public CT_ManualLayout manualLayout
        {
            get
            {
                return this.manualLayoutField;
            }
            set
            {
                this.manualLayoutField = value;
            }
        }
    }
}
