namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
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
