namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NumData
    {
        private string formatCodeField;
        private CT_NumVal[] ptField;
        private CT_UnsignedInt ptCountField;

        [System.Xml.Serialization.XmlElementAttribute("formatCode")]
        public string formatCode
        {
            get
            {
                return this.formatCodeField;
            }
            set
            {
                this.formatCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_NumVal[] pt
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
