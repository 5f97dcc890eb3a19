namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Binning
    {
        private CT_UnsignedInt ItemField;
        private object intervalClosedField;
        private string overflowField;
        private string underflowField;

        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public CT_UnsignedInt Item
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
        public object intervalClosed
        {
            get
            {
                return this.intervalClosedField;
            }
            set
            {
                this.intervalClosedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("overflow")]
        public string overflow
        {
            get
            {
                return this.overflowField;
            }
            set
            {
                this.overflowField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("underflow")]
        public string underflow
        {
            get
            {
                return this.underflowField;
            }
            set
            {
                this.underflowField = value;
            }
        }
    }
}
