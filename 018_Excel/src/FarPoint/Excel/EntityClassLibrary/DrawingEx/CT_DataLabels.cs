namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_DataLabels
    {
        private CT_NumberFormat numFmtField;
        private string separatorField;
        private CT_TextBody txPrField;
        private CT_DataLabelVisibilities visibilityField;

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumberFormat numFmt
        {
            get
            {
                return this.numFmtField;
            }
            set
            {
                this.numFmtField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("separator")]
        public string separator
        {
            get
            {
                return this.separatorField;
            }
            set
            {
                this.separatorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public CT_TextBody txPr
        {
            get
            {
                return this.txPrField;
            }
            set
            {
                this.txPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("visibility")]
        public CT_DataLabelVisibilities visibility
        {
            get
            {
                return this.visibilityField;
            }
            set
            {
                this.visibilityField = value;
            }
        }
    }
}
