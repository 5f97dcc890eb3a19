namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_StringLevel
    {
        private CT_StringValue[] ptField;
        private uint ptCountField;

        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_StringValue[] pt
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

        [System.Xml.Serialization.XmlAttributeAttribute("ptCount")]
        public uint ptCount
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
