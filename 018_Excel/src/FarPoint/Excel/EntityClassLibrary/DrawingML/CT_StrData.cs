namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_StrData
    {
        private CT_StrVal[] ptField;
        private CT_UnsignedInt ptCountField;

        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_StrVal[] pt
        {
            get
            {
                return this.ptField;
            }
            set
            {
                this.ptField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ptCount")]
        public CT_UnsignedInt ptCount
        {
            get
            {
                return this.ptCountField;
            }
            set
            {
                this.ptCountField = value;
            }
        }
    }
}
