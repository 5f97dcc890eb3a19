namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextBody
    {
        private CT_TextBodyProperties bodyPrField;
        private CT_TextListStyle lstStyleField;
        private CT_TextParagraph[] pField;

        [System.Xml.Serialization.XmlElementAttribute("bodyPr")]
        public CT_TextBodyProperties bodyPr
        {
            get
            {
                return this.bodyPrField;
            }
            set
            {
                this.bodyPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("lstStyle")]
        public CT_TextListStyle lstStyle
        {
            get
            {
                return this.lstStyleField;
            }
            set
            {
                this.lstStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("p")]
        public CT_TextParagraph[] p
        {
            get
            {
                return this.pField;
            }
            set
            {
                this.pField = value;
            }
        }
    }
}
